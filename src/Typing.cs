using System;
using System.Collections.Generic;

namespace TypeItWindows.Core;

/// <summary>
/// What to type, as UTF-16 code units — the unit <c>SendInput</c>'s <c>KEYEVENTF_UNICODE</c>
/// takes (one event per code unit, with surrogate halves delivered separately and
/// reassembled by the receiving app).
/// </summary>
public static class Typing {
    public static ushort[] Utf16Units(string? text) {
        // Null and empty text both produce an empty array, never null, so callers can send it
        // without a check.
        if (string.IsNullOrEmpty(text)) return Array.Empty<ushort>();
        var units = new List<ushort>(text.Length);
        // Each char is one UTF-16 unit, so an emoji yields two entries in order as its surrogate
        // pair. They must be sent in sequence and never split across batches.
        foreach (char c in text) units.Add(c);
        return units.ToArray();
    }
}
