/*
 * xUnit tests that check round trips through Table's CSV reader and writer, merging and saving of
 * files in MainForm, hand-off of an address by Ky.OpenUrl, and the program's screenshot mode run
 * under mono. Tests that touch disk use random temp names and delete their files at the end.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using ObleRio.CedvelKombayn;
using Xunit;

public class TableTests
{
    [Fact]
    public void ParseHandlesQuotesLineBreaksCrlfBlankAndShortRows()
    {
        // The input has a quoted separator, doubled quotes, a blank line and a quoted CRLF, and
        // its last row has two of three fields.
        var t = Table.Parse("Ad;Qeyd;Say\r\n\"Əli; Vəli\";\"dedi \"\"salam\"\"\";3\r\n\r\n\"iki\r\nsətir\";x\r\n", "a.csv", ';');
        Assert.Equal(new[] { "Ad", "Qeyd", "Say" }, t.Head);
        // The blank line gives no row.
        Assert.Equal(2, t.Rows.Count);
        Assert.Equal(new[] { "Əli; Vəli", "dedi \"salam\"", "3" }, t.Rows[0]);
        // The short row is padded with an empty string to the header's width.
        Assert.Equal(new[] { "iki\r\nsətir", "x", "" }, t.Rows[1]);
    }

    [Fact]
    public void ToCsvQuotesWhatNeedsItAndParsesBack()
    {
        var t = new Table { Head = { "A", "B" } };
        t.Rows.Add(new[] { "1,5", "o \"x\"" });
        t.Rows.Add(new[] { "a\nb", "düz" });
        var csv = t.ToCsv(',');
        // Only fields holding the separator, a quote or a line break are quoted, inner quotes are
        // doubled, and each row ends in CRLF.
        Assert.Equal("A,B\r\n\"1,5\",\"o \"\"x\"\"\"\r\n\"a\nb\",düz\r\n", csv);
        var back = Table.Parse(csv, "b", ',');
        Assert.Equal(t.Head, back.Head);
        Assert.Equal(t.Rows, back.Rows);
    }
}

public class WindowTests
{
    [Fact]
    public void OpensTablesCombinesByColumnNameAndSaves()
    {
        var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        string a = Path.Combine(dir, "a.csv"), b = Path.Combine(dir, "b.csv"), o = Path.Combine(dir, "o.csv");
        File.WriteAllText(a, "Ad;Soyad;Yaş\r\nƏli;Həsənov;30\r\n");
        File.WriteAllText(b, "YAŞ;ad;Şəhər\n25;Leyla;Bakı\n\n41;Nigar\n");
        using (var f = new MainForm())
        {
            f.Open(new[] { a });
            f.Open(new[] { b });
            // Status names both opened files in the order they were opened.
            Assert.Contains("a.csv, b.csv", f.Status);
            f.Save(o);
            // Columns match by name ignoring case, so "YAŞ" fills "Yaş" and "ad" fills "Ad".
            // "Şəhər" is added as a new last column, missing cells stay empty, and the blank line
            // is dropped. The output keeps ';' and CRLF even though b.csv used LF.
            Assert.Equal("Ad;Soyad;Yaş;Şəhər\r\nƏli;Həsənov;30;\r\nLeyla;;25;Bakı\r\nNigar;;41;\r\n", File.ReadAllText(o));
        }
        Directory.Delete(dir, true);
    }
}

public class KitTests
{
    // Linux-da xdg-open ünvanı $BROWSER-ə verir: burada o, ünvanı fayla yazan skriptdir
    [Fact]
    public void OpenUrlHandsAddressToBrowser()
    {
        var got = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        // The script writes to a .t file and then renames it, so the polled file appears only once
        // complete.
        File.WriteAllText(got + ".sh", "echo \"$1\" > " + got + ".t && mv " + got + ".t " + got + "\n");
        Environment.SetEnvironmentVariable("BROWSER", "sh " + got + ".sh");
        ObleRio.Ky.OpenUrl("https://oblerio.example");
        // Polls up to 100 times, 100 ms apart, which is about ten seconds.
        for (int i = 0; i < 100 && !File.Exists(got); i++) System.Threading.Thread.Sleep(100);
        Assert.Equal("https://oblerio.example", File.ReadAllText(got).Trim());
        File.Delete(got); File.Delete(got + ".sh");
    }
}

public class ProgramTests
{
    // proqram istifadəçinin başlatdığı kimi: mono ilə, --kyshot rejimində
    [Theory]
    [InlineData("--kyshot={0}", false)]
    [InlineData("--kyshot={0} --kyabout", true)]
    public void ScreenshotModeWritesPngAndExits(string args, bool about)
    {
        var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CedvelKombayn.exe");
        var png = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".png");
        // The exe path is quoted so spaces survive, and mono is started directly without the
        // shell.
        using (var p = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Format(args, png)) { UseShellExecute = false }))
        {
            // Waits at most 60 seconds; exit code 0 shows this mode closes by itself.
            Assert.True(p.WaitForExit(60000));
            Assert.Equal(0, p.ExitCode);
        }
        // əsas pəncərə ən azı 900 enindədir, About pəncərəsi daha dar
        using (var b = new Bitmap(png)) Assert.Equal(about, b.Width < 900);
        File.Delete(png);
    }
}
