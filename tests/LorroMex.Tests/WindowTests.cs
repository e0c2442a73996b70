/*
 * Runs the scan against machine files named by WMI_DATA and checks which hit ids the view
 * registers on a 1050×720 canvas. Parallel runs are off because these tests change process-wide
 * state: WMI_DATA and Lang.English.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ProbeTests {
    private static Report Read(string machine, List<string> steps) {
        // Each query reads the file named here, so the variable must be set before Probe.Read.
        Lang.English = true; Environment.SetEnvironmentVariable("WMI_DATA", machine);
        return Probe.Read(steps.Add);
    }
    [Fact] public void ScanFillsEverySectionFromTheMachineFile() {
        string file = Path.GetTempFileName(); var steps = new List<string>();
        // Two memory modules and two network adapters, one of them not physical, exercise both the
        // summing and the filtering.
        File.WriteAllText(file, "[Win32_Processor]\nName=Test CPU 9000\nNumberOfCores=4\nNumberOfLogicalProcessors=8\nMaxClockSpeed=3500\n[Win32_VideoController]\nName=Test GPU\nAdapterRAM=4294967296\n"
            + "[Win32_PhysicalMemory]\nCapacity=8589934592\n[Win32_PhysicalMemory]\nCapacity=17179869184\n[Win32_DiskDrive]\nModel=Disk A\nSize=512110190592\n[Win32_BaseBoard]\nManufacturer=Maker\nProduct=Board\n"
            + "[Win32_BIOS]\nSMBIOSBIOSVersion=1.2\nReleaseDate=20230419000000.000000+000\n[Win32_OperatingSystem]\nCaption=Windows Test\nVersion=10.0\n[Win32_SoundDevice]\nName=Sound\n"
            + "[Win32_NetworkAdapter]\nName=Wired\nPhysicalAdapter=True\n[Win32_NetworkAdapter]\nName=Virtual\nPhysicalAdapter=False\n");
        Report r = Read(file, steps);
        Assert.Equal(new[] { "Processor", "Graphics card", "Memory", "Storage", "Board & BIOS", "Windows", "Displays", "Audio & network", "Diagnostics" }, steps);
        // Index 6 is skipped because displays come from the screen list. 24 GB is 8 + 16 GiB, and
        // 477 GB is 512110190592 bytes rounded.
        Assert.Equal(new[] { "Test CPU 9000", "Test GPU", "24 GB", "477 GB", "Maker Board", "Windows Test", "Sound" }, new[] { 0, 1, 2, 3, 4, 5, 7 }.Select(n => Lang.Show(r.Items[n].Main)));
        Assert.Equal(24, r.RamGB); Assert.Equal(4, r.VramGB); Assert.Equal("Errors: 0", Lang.Show(r.Items[8].Main));
        Assert.Contains(r.Items[7].Fields, f => f.Value.Contains("Wired")); Assert.DoesNotContain(r.Items[7].Fields, f => f.Value.Contains("Virtual"));
        Assert.Contains("2023-04-19", r.Items[4].Fields.Select(f => f.Value));
    }
    [Fact] public void FailingSectionsStayUnavailableAndAreListedInDiagnostics() {
        // A nonexistent file makes every query fail. Only the displays section avoids queries, so
        // the test expects seven errors, not eight.
        Report r = Read(Path.Combine(Path.GetTempPath(), "no-such-machine.ini"), new List<string>());
        Assert.Equal("Unavailable", Lang.Show(r.Items[0].Title)); Assert.Empty(r.Items[0].Fields); Assert.Equal(0, r.RamGB);
        Assert.Equal("Errors: 7", Lang.Show(r.Items[8].Main)); Assert.Equal("Processor", Lang.Show(r.Items[8].Fields[0].Key));
        Assert.StartsWith("Scan took ", Lang.Show(r.Items[8].Sub));
    }
}

public class ViewTests {
    /// <summary>
    /// Returns each drawn id once, in sorted order.
    /// </summary>
    private static int[] Ids(View v) { using (var b = new Bitmap(1050, 720)) using (var g = Graphics.FromImage(b)) v.Draw(g, 1050, 720); return v.Hits.Select(h => h.Id).Distinct().OrderBy(x => x).ToArray(); }
    private static Report Data(int rows) { var r = new Report(); for (int n = 0; n < rows; n++) r.Items[2].Add("Module " + n, "8 GB"); return r; }
    [Fact] public void BeforeScanOnlyScanLinksAndLanguageAct() { Assert.Equal(new[] { 20, 30, 32, 42, 43 }, Ids(new View())); }
    [Fact] public void OverviewHasTabsCardsButtonsAndLinks() { Assert.Equal(Enumerable.Range(0, 10).Concat(new[] { 20, 21, 22, 30, 31, 32, 33, 42, 43 }), Ids(new View { Data = Data(1) })); }
    [Fact] public void LongSectionScrollsShortOneDoesNot() {
        // fit is 12, so 40 rows give Max 28 and Scroll 99 is clamped to it. With 3 rows nothing
        // scrolls and Scroll returns to 0.
        var v = new View { Data = Data(40), Page = 3, Scroll = 99 }; Assert.Contains(41, Ids(v)); Assert.Equal(40 - (720 - 349) / 30, v.Max); Assert.Equal(v.Max, v.Scroll);
        v = new View { Data = Data(3), Page = 3, Scroll = 2 }; Assert.DoesNotContain(41, Ids(v)); Assert.Equal(0, v.Max); Assert.Equal(0, v.Scroll);
    }
}
