/*
 * Checks how Cleaner builds the system prompt and guards a model reply, plus how LanguageNames
 * maps codes. Prompt tests look for the sentence naming the language, its fallback wording for an
 * unknown or null code, and the spellings sentence that appears only when terms are given. Guard
 * tests expect the trimmed reply back, or the transcript instead when the reply is blank, too long
 * or written in another script.
 */
using System;
using System.Linq;
using Xunit;

namespace TypeItWindows.Core.Tests;

public class CleanerTests {
    [Fact]
    public void PromptNamesTheLanguageAndListsTheDictionary() {
        // The code is passed in upper case, yet the test expects German, so the lookup must not
        // depend on letter case.
        string prompt = Cleaner.BuildSystemPrompt("DE", new[] { "Kubernetes", "TypeIt" });

        Assert.Contains("The transcript is written in German. Output ONLY German.", prompt);
        Assert.Contains(" Preferred spellings for names and terms: Kubernetes, TypeIt.", prompt);
    }

    [Fact]
    public void LanguageCodesIwAndHeBothNameHebrew() {
        Assert.Equal("Hebrew", LanguageNames.Name("iw"));
        Assert.Equal("Hebrew", LanguageNames.Name("he"));
    }

    [Theory]
    [InlineData("xx")]
    [InlineData(null)]
    public void UnknownOrMissingCodeFallsBackToTheTranscriptsLanguage(string? code) {
        // The null-forgiving operator lets the null case reach BuildSystemPrompt unchanged.
        string prompt = Cleaner.BuildSystemPrompt(code!, null);

        Assert.Contains("The transcript is written in the same language as the transcript.", prompt);
    }

    [Fact]
    public void NullOrEmptyDictionaryAddsNoSpellingsSentence() {
        Assert.DoesNotContain("Preferred spellings", Cleaner.BuildSystemPrompt("en", null));
        Assert.DoesNotContain("Preferred spellings", Cleaner.BuildSystemPrompt("en", Array.Empty<string>()));
    }

    [Fact]
    public void TidyReplyIsInsertedTrimmed() {
        Assert.Equal("Das Treffen ist um 5.", Cleaner.ApplyGuards("ähm das Treffen ist um fünf", "  Das Treffen ist um 5.\n"));
    }

    [Theory]
    [InlineData("")]
    [InlineData(" \n\t")]
    public void EmptyReplyGivesTheTrimmedTranscript(string reply) {
        Assert.Equal("ok then", Cleaner.ApplyGuards("  ok then ", reply));
    }

    [Fact]
    public void LengthGuardCountsScalarsUpToTheLimit() {
        // Seven scalars allow (int)(7 * 1.4) + 40 = 49.
        string transcript = "abcdefg";
        string atLimit = new string('x', 49);

        Assert.Equal(atLimit, Cleaner.ApplyGuards(transcript, atLimit));
        Assert.Equal(transcript, Cleaner.ApplyGuards(transcript, atLimit + "x"));
        // Each 😀 is two UTF-16 units, so this reply is 98 chars but only 49 scalars; passing shows
        // the limit counts scalars, not chars.
        string emoji = string.Concat(Enumerable.Repeat("😀", 49));
        Assert.Equal(emoji, Cleaner.ApplyGuards(transcript, emoji));
    }

    /// <summary>
    /// Latin "Slack" in a Hebrew reply and one Greek π in an English reply still pass, while a full
    /// English reply to a Hebrew transcript falls back.
    /// </summary>
    [Theory]
    [InlineData("שלום מה שלומך היום", "Hello, how are you today?", false)]
    [InlineData("תזכיר לי לפתוח את Slack מחר", "תזכיר לי לפתוח את Slack מחר.", true)]
    [InlineData("the ratio is pi over two which is fine for our estimate", "The ratio is π over two, which is fine for our estimate.", true)]
    public void ScriptGuardRejectsOnlyAReplyInAnotherWritingSystem(string transcript, string reply, bool replyPasses) {
        Assert.Equal(replyPasses ? reply : transcript, Cleaner.ApplyGuards(transcript, reply));
    }
}
