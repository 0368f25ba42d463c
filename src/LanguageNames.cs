namespace TypeItWindows.Core;

/// <summary>
/// One table mapping language codes to their English names.
/// </summary>
public static class LanguageNames {
    /// <summary>
    /// Explicit language name for the cleanup prompt. Unknown codes fall back to
    /// "the same language as the transcript".
    /// </summary>
    public static string Name(string code) {
        // A null code is treated as empty and gets the fallback. ToLowerInvariant lets "EN" and
        // "en" match the same entry.
        return (code ?? "").ToLowerInvariant() switch {
            "en" => "English",
            "he" or "iw" => "Hebrew",
            "es" => "Spanish",
            "fr" => "French",
            "de" => "German",
            "it" => "Italian",
            "pt" => "Portuguese",
            "nl" => "Dutch",
            "ru" => "Russian",
            "ar" => "Arabic",
            _ => "the same language as the transcript",
        };
    }
}
