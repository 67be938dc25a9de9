/*
 * Tests the helper classes on their own. TimeStamp is checked both ways and for the names of gaps,
 * along with the string helpers in Words, the UTF-8 declaring writer, and the hash and cipher in
 * HashGenerator. iManager.UserCheck is checked on a child of five.
 */
using System;
using System.Xml;
using Xunit;

public class UtilityTests {
    [Fact]
    public void TimeStampConvertsBothWays() {
        // 86400 seconds after the epoch is one day later.
        Assert.Equal(new DateTime(1970, 1, 2), TimeStamp.UnixToDateTime(86400));
        // The 500 ms are dropped, not rounded up.
        Assert.Equal(86400, TimeStamp.DateToUnixTime(new DateTime(1970, 1, 2, 0, 0, 0, 500)));
    }

    [Theory]
    [InlineData(400 * 86400L, "1 tahun")]
    [InlineData(800 * 86400L, "2 tahun")]
    [InlineData(60 * 86400L, "2 bulan")]
    [InlineData(14 * 86400L, "2 minggu")]
    [InlineData(3 * 86400L, "3 hari")]
    [InlineData(5 * 3600L, "5 jam")]
    [InlineData(300L, "5 menit")]
    [InlineData(30L, "30 detik")]
    [InlineData(-30L, "0 detik")]
    public void UnixToTickNamesTheGap(long gap, string text) {
        // The flag picks which time is the later one. The same gap gives the same name either way,
        // and a negative gap gives zero seconds.
        Assert.Equal(text, TimeStamp.UnixToTick(1000000000 - gap, 1000000000, true));
        Assert.Equal(text, TimeStamp.UnixToTick(1000000000 + gap, 1000000000, false));
    }

    [Fact]
    public void WordsHelpers() {
        Assert.True(Words.Match(2, "abHello", "hello"));
        // From index 4 only "ello" is left, so it no longer matches "hello".
        Assert.False(Words.Match(4, "abHello", "hello"));
        Assert.Equal("42", Words.Obtain("id=42;", @"id=(\d+)"));
        Assert.Equal(string.Empty, Words.Obtain("none", @"id=(\d+)"));
        Assert.True(Words.Find("Hello", "ELL"));
        Assert.Equal("abc", Words.Append(new[] { "a", "b", "c" }));
        Assert.Equal("a, b", Words.Appendix(", ", new[] { "a", "b" }));
        // With "\n" each item is followed by Environment.NewLine, even the last, while ", " goes
        // only between items.
        Assert.Equal("a" + Environment.NewLine + "b" + Environment.NewLine, Words.Appendix("\n", new[] { "a", "b" }));
        Assert.Equal("1-2", Words.AppendixULong("-", new ulong[] { 1, 2 }));
        // Seven characters from index 3, "lo worl", are removed, which leaves "hel" plus "d".
        Assert.Equal("held", Words.Remove("hello world", 3, 7));
        Assert.Throws<ArgumentOutOfRangeException>(() => Words.Remove(null, 0, 1));
    }

    [Fact]
    public void StringWriterUTF8DeclaresUtf8() {
        StringWriterUTF8 text = new StringWriterUTF8();
        using (XmlWriter xml = XmlWriter.Create(text)) xml.WriteElementString("a", "b");
        Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?>", text.ToString());
    }

    [Fact]
    public void HashGeneratorHashesAndCiphersInHex() {
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", HashGenerator.MD5("abc"));
        // The cipher text is lowercase hex and decrypts back to the same string, separators
        // included.
        string secret = HashGenerator.Encrypt("1797000000~cat01|x&y");
        Assert.Matches("^[0-9a-f]+$", secret);
        Assert.Equal("1797000000~cat01|x&y", HashGenerator.Decrypt(secret));
    }

    [Theory]
    [InlineData(2, 6, "English", true)]
    [InlineData(5, 5, "English", true)]
    [InlineData(6, 9, "English", false)]
    [InlineData(2, 4, "English", false)]
    [InlineData(2, 6, "Indonesia", false)]
    public void UserCheckTakesTheAgeRangeAndLanguage(int min, int max, string language, bool shown) {
        iManager manager = new iManager();
        manager.User.BirthYear = DateTime.Now.Year - 5;
        // The age range is inclusive at both ends. A new iManager's user passes English and not
        // Indonesia.
        Assert.Equal(shown, manager.UserCheck(new TableVideo { MinAge = min, MaxAge = max, Language = language }));
    }
}
