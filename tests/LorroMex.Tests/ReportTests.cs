/*
 * Checks how the language choice is kept and how a Report renders as short specs, HTML, plain text
 * and a catalog link. The checks use a small sample with HTML-sensitive characters, a bilingual
 * subtitle and one diagnostics entry.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

public class LangTests {
    [Fact] public void ChoiceIsKeptAndReadBackWhateverTheCulture() {
        // Points storage at a fresh temp directory, so the user's saved choice is neither read nor
        // changed.
        string home = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()); Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
        try {
            Assert.True(Lang.Select(true)); Assert.True(Lang.Load(new CultureInfo("ru-RU")));
            Assert.True(Lang.Select(false)); Assert.False(Lang.Load(new CultureInfo("en-US"))); Assert.False(Lang.English);
            // Routes the storage path through a regular file so saving fails. Select then returns
            // false, but the in-memory choice still switches to English.
            File.WriteAllText(home + "/plain", ""); Environment.SetEnvironmentVariable("XDG_DATA_HOME", home + "/plain/sub");
            Assert.False(Lang.Select(true)); Assert.True(Lang.English);
        } finally { Environment.SetEnvironmentVariable("XDG_DATA_HOME", null); }
    }
}

public class ReportTests {
    private static Report Sample() {
        // Section 2 has a field but no Main, so it renders as Unavailable. Section 8 holds one
        // diagnostics entry.
        var r = new Report { RamGB = 16 }; r.Items[0].Main = "CPU <b>&"; r.Items[1].Main = "GPU"; r.Items[1].Sub = Lang.Pair("быстрая", "fast");
        r.Items[2].Add(Lang.Pair("Модуль", "Module"), "8 GB"); r.Items[8].Add("Storage", "failed"); return r;
    }
    [Fact] public void ShortSpecsHaveOneLinePerSectionButDiagnostics() {
        Lang.English = true; string[] lines = Sample().Text(true, false).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        // Two lines come before the first section and one follows the eighth, which gives 11 lines
        // when diagnostics is excluded.
        Assert.Equal(11, lines.Length); Assert.Equal("Processor: CPU <b>&", lines[2]); Assert.Equal("Graphics card: GPU • fast", lines[3]); Assert.Equal("Memory: Unavailable", lines[4]);
        Assert.DoesNotContain(lines, l => l.StartsWith("Diagnostics")); Lang.English = false; Assert.Contains("Видеокарта: GPU • быстрая", Sample().Text(true, false));
    }
    [Fact] public void SavedReportIsEncodedHtmlOrFullText() {
        Lang.English = true; string html = Sample().Text(false, true);
        Assert.StartsWith("<!doctype html>", html); Assert.EndsWith("</html>", html); Assert.Contains("<strong>CPU &lt;b&gt;&amp;</strong>", html); Assert.Contains("<td>Module</td><td>8 GB</td>", html);
        string text = Sample().Text(false, false);
        Assert.Contains("[Memory]", text); Assert.Contains("Module: 8 GB", text); Assert.Contains("[Diagnostics]", text); Assert.EndsWith("https://pcshop.example/games", text.TrimEnd());
    }
    [Fact] public void CatalogLinkEscapesNamesAndDropsLongNamesAndZeroSizes() {
        var r = Sample(); r.Items[1].Main = new string('x', 121);
        // The 121-character GPU name is dropped and the zero VRAM is left empty, while the CPU
        // name is percent-escaped.
        Assert.Equal("https://pcshop.example/games#bss=1&cpu=CPU%20%3Cb%3E%26&gpu=&ram=16&vram=", r.CatalogLink());
    }
}
