using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace TypeItWindows.Core;

/// <summary>
/// Offline licence-key validation. Do not change the scheme or the truncation: existing keys
/// would stop working.
/// </summary>
public static class Licence {
    public static bool Validate(string? key, string secret) {
        if (string.IsNullOrWhiteSpace(key) || string.IsNullOrEmpty(secret)) return false;
        // Case is ignored: the key is upper-cased here and the expected signature is upper-cased
        // too, so lower-case keys validate.
        string normalised = key.Trim().ToUpperInvariant();
        if (normalised.StartsWith("TYPEIT-", StringComparison.Ordinal))
            normalised = normalised.Substring("TYPEIT-".Length);
        // Every dash is removed after the optional prefix, so dash grouping is free-form. Only the
        // 24 hex digits that remain matter.
        normalised = normalised.Replace("-", "");
        // char.IsAsciiHexDigit rejects non-ASCII digits, which keeps the 12/12 split on exact
        // character positions.
        if (normalised.Length != 24 || !normalised.All(char.IsAsciiHexDigit)) return false;
        string payload = normalised.Substring(0, 12);
        // The first 12 hex digits are the payload and the last 12 the signature. Only 48 bits of
        // the HMAC are checked.
        string signature = normalised.Substring(12, 12);
        return ExpectedSig(payload, secret) == signature;
    }

    private static string ExpectedSig(string payload, string secret) {
        // HMAC-SHA256 over UTF-8 bytes, first 12 hex digits, upper case.
        byte[] keyBytes = Encoding.UTF8.GetBytes(secret);
        // The "sig:" prefix is part of the signed bytes, so keys only validate if they were signed
        // with the same prefix.
        byte[] data = Encoding.UTF8.GetBytes("sig:" + payload);
        using var hmac = new HMACSHA256(keyBytes);
        byte[] mac = hmac.ComputeHash(data);
        string hex = string.Concat(mac.Select(b => b.ToString("x2")));
        return hex.Substring(0, 12).ToUpperInvariant();
    }
}
