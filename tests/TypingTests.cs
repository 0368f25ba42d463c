/*
 * Checks that Typing.Utf16Units returns text's UTF-16 units in order, an emoji as its two
 * surrogates, and an empty array for null or empty text.
 */
using System;
using Xunit;

namespace TypeItWindows.Core.Tests;

public class TypingTests {
    [Fact]
    public void EachUtf16UnitInOrderWithEmojiAsItsSurrogatePair() {
        Assert.Equal(new ushort[] { 0x48, 0x69, 0x20, 0xD83D, 0xDC4B }, Typing.Utf16Units("Hi 👋"));
    }

    [Theory]
    [InlineData(null)]
    [InlineData("")]
    public void NoTextGivesAnEmptyArray(string? text) {
        Assert.Equal(Array.Empty<ushort>(), Typing.Utf16Units(text));
    }
}
