/*
 * Static text helpers for case-insensitive matching, regex lookups and joining or cutting strings;
 * the builder methods share one static StringBuilder and clear it at the start of each call.
 */
using System.Text.RegularExpressions;
using System.Text;

public class Words {
    private static StringBuilder builder = new StringBuilder();

    public static bool Match(int start, string txt, string find) {
        // Example: Match(2, "abCDe", "cd") is true; text shorter than start plus find's length
        // gives false instead of throwing.
        if(txt.Length >= start + find.Length && txt.Substring(start, find.Length).Equals(find, System.StringComparison.OrdinalIgnoreCase)) {
            return true;
        }
        return false;
    }

    public static string Obtain(string txt, string pattern) {
        // Returns the first capture group, or an empty string when the pattern doesn't match.
        return Regex.Match(txt, pattern).Groups[1].Value;
    }

    public static bool Find(string txt, string find) {
        // find is a regex pattern, not literal text.
        return Regex.Match(txt, find, RegexOptions.IgnoreCase).Success;
    }

    public static string Append(string[] words) {
        builder.Length = 0;
        foreach(string w in words) {
            builder.Append(w);
        }
        return builder.ToString();
    }

    public static string Appendix(string divider, string[] words) {
        builder.Length = 0;
        int i = 0;
        int len = words.Length;
        foreach(string w in words) {
            i++;
            builder.Append(w);
            // With "\n" every word, the last included, is followed by Environment.NewLine; any
            // other divider goes only between words, e.g. (",", {"a","b"}) gives "a,b".
            if(divider == "\n") builder.AppendLine();
            else if(i < len) builder.Append(divider);
        }
        return builder.ToString();
    }

    public static string AppendixULong(string divider, ulong[] ids) {
        builder.Length = 0;
        int i = 0;
        int len = ids.Length;
        foreach(ulong w in ids) {
            i++;
            builder.Append(w);
            // Same rules as Appendix, with the numbers written in decimal.
            if(divider == "\n") builder.AppendLine();
            else if(i < len) builder.Append(divider);
        }
        return builder.ToString();
    }
    
    /// <summary>
    /// Null or empty text with a nonzero length throws.
    /// </summary>
    public static string Remove(string txt, int start, int length) {
        builder.Length = 0;
        if(!string.IsNullOrEmpty(txt)) builder.Insert(0, txt);
        // Example: Remove("hello", 1, 3) gives "ho".
        builder.Remove(start, length);
        return builder.ToString();
    }
}
