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
        var t = Table.Parse("Ad;Qeyd;Say\r\n\"Əli; Vəli\";\"dedi \"\"salam\"\"\";3\r\n\r\n\"iki\r\nsətir\";x\r\n", "a.csv", ';');
        Assert.Equal(new[] { "Ad", "Qeyd", "Say" }, t.Head);
        Assert.Equal(2, t.Rows.Count);
        Assert.Equal(new[] { "Əli; Vəli", "dedi \"salam\"", "3" }, t.Rows[0]);
        Assert.Equal(new[] { "iki\r\nsətir", "x", "" }, t.Rows[1]);
    }

    [Fact]
    public void ToCsvQuotesWhatNeedsItAndParsesBack()
    {
        var t = new Table { Head = { "A", "B" } };
        t.Rows.Add(new[] { "1,5", "o \"x\"" });
        t.Rows.Add(new[] { "a\nb", "düz" });
        var csv = t.ToCsv(',');
        Assert.Equal("A,B\r\n\"1,5\",\"o \"\"x\"\"\"\r\n\"a\nb\",düz\r\n", csv);
        var back = Table.Parse(csv, "b", ',');
        Assert.Equal(t.Head, back.Head);
        Assert.Equal(t.Rows, back.Rows);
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
        using (var p = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Format(args, png)) { UseShellExecute = false }))
        {
            Assert.True(p.WaitForExit(60000));
            Assert.Equal(0, p.ExitCode);
        }
        // əsas pəncərə ən azı 900 enindədir, About pəncərəsi daha dar
        using (var b = new Bitmap(png)) Assert.Equal(about, b.Width < 900);
        File.Delete(png);
    }
}
