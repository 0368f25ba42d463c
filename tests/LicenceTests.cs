using Xunit;

namespace TypeItWindows.Core.Tests;

// No key here validates: the check stays in force, and these tests show only what it refuses.
public class LicenceTests {
    [Fact]
    public void WellFormedKeyWithAnotherSignatureIsRefused() {
        Assert.False(Licence.Validate("typeit-0123-4567-89ab-0000-0000-0000", "not-the-app-secret"));
    }

    [Theory]
    [InlineData("   ", "secret")]
    [InlineData("TYPEIT-0123-4567-89AB-CDEF-0123-4567", "")]
    public void BlankKeyOrEmptySecretIsRefused(string? key, string secret) {
        Assert.False(Licence.Validate(key, secret));
    }

    [Theory]
    [InlineData("TYPEIT-0123-4567-89AB-CDEF-0123-456")]
    [InlineData("TYPEIT-0123-4567-89AB-CDEF-0123-456G")]
    public void KeyOfWrongLengthOrWithNonHexDigitIsRefused(string key) {
        Assert.False(Licence.Validate(key, "secret"));
    }
}
