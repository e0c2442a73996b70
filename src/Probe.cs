/*
 * Collects a hardware and system snapshot from WMI queries and the screen list, and fills the nine
 * fixed sections of a Report. Read visits sections 0–8 in order and passes each section's name to
 * the step callback before filling it. The first eight sections each have a filler at the same
 * index in parts, and section 8 collects diagnostics. A filler that throws leaves its section
 * empty and adds one diagnostics entry, so a failed query never stops the scan.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Windows.Forms;

internal static class Probe {
    private static readonly string GB = Lang.Pair(" ГБ", " GB");
    /// <summary>
    /// Runs SELECT * FROM the given class and copies every result into a list before the searcher
    /// is disposed. An empty result makes a caller's First() throw, and Read's catch turns that
    /// into a diagnostics entry.
    /// </summary>
    private static List<ManagementObject> Query(string from) { using (var s = new ManagementObjectSearcher("SELECT * FROM " + from)) return s.Get().Cast<ManagementObject>().ToList(); }
    /// <summary>
    /// Convert.ToString turns a null property into an empty string, so an absent value gives a
    /// blank field instead of an error.
    /// </summary>
    private static string Text(ManagementObject o, string key) { return Convert.ToString(o[key], CultureInfo.InvariantCulture).Trim(); }
    /// <summary>
    /// Divides bytes by 2^30 and rounds to the nearest whole number, with null counting as 0.
    /// Example: 512110190592 bytes is about 476.94, so it shows 477.
    /// </summary>
    private static int Gib(object bytes) { return (int)Math.Round(Convert.ToDouble(bytes ?? 0, CultureInfo.InvariantCulture) / 1073741824); }
    /// <summary>
    /// Reformats the leading yyyyMMdd, so 20230419000000.000000+000 becomes 2023-04-19. Strings
    /// shorter than 8 characters come back unchanged.
    /// </summary>
    private static string Date(string s) { return s.Length < 8 ? s : s.Substring(0, 4) + "-" + s.Substring(4, 2) + "-" + s.Substring(6, 2); }
    private static void Add(Info i, string ru, string en, string value) { i.Add(Lang.Pair(ru, en), value); }

    public static Report Read(Action<string> step) {
        var r = new Report(); var clock = Stopwatch.StartNew(); Info diagnostics = r.Items[8];
        Action<Info>[] parts = {
            i => { var c = Query("Win32_Processor").First();
                Add(i, "Производитель", "Manufacturer", Text(c, "Manufacturer")); Add(i, "Сокет", "Socket", Text(c, "SocketDesignation"));
                Add(i, "Ядра", "Cores", Text(c, "NumberOfCores")); Add(i, "Потоки", "Threads", Text(c, "NumberOfLogicalProcessors"));
                Add(i, "Частота, МГц", "Clock, MHz", Text(c, "MaxClockSpeed")); Add(i, "Кэш L2, КБ", "L2 cache, KB", Text(c, "L2CacheSize")); Add(i, "Кэш L3, КБ", "L3 cache, KB", Text(c, "L3CacheSize"));
                // Converts MHz to GHz with at most two decimals, so 3500 gives 3.5.
                i.Sub = Lang.Pair("Ядер: ", "Cores: ") + Text(c, "NumberOfCores") + Lang.Pair(", потоков: ", ", threads: ") + Text(c, "NumberOfLogicalProcessors") + ", " + (Convert.ToDouble(c["MaxClockSpeed"] ?? 0, CultureInfo.InvariantCulture) / 1000).ToString("0.0#", CultureInfo.InvariantCulture) + Lang.Pair(" ГГц", " GHz");
                i.Main = Text(c, "Name"); },
            i => { var all = Query("Win32_VideoController"); var first = all.First();
                foreach (var v in all) { Add(i, "Видеокарта", "Adapter", Text(v, "Name")); Add(i, "Видеопамять", "Video memory", Gib(v["AdapterRAM"]) + GB); Add(i, "Драйвер", "Driver", Text(v, "DriverVersion")); }
                // Every adapter adds its own fields, but VramGB, the summary and the headline come
                // from the first adapter only.
                r.VramGB = Gib(first["AdapterRAM"]); i.Sub = r.VramGB + GB + ", " + Text(first, "CurrentHorizontalResolution") + " × " + Text(first, "CurrentVerticalResolution");
                i.Main = Text(first, "Name"); },
            i => { var all = Query("Win32_PhysicalMemory");
                foreach (var m in all) Add(i, "Модуль", "Module", Text(m, "DeviceLocator") + ": " + Gib(m["Capacity"]) + GB + ", " + Text(m, "Speed") + Lang.Pair(" МГц", " MHz") + ", " + Text(m, "Manufacturer") + " " + Text(m, "PartNumber"));
                // Sums the capacities in bytes before rounding, so modules of 8 and 16 GiB give
                // 24. With no modules RamGB is 0 and nothing throws.
                r.RamGB = Gib(all.Sum(m => Convert.ToDouble(m["Capacity"] ?? 0, CultureInfo.InvariantCulture)));
                i.Sub = Lang.Pair("Модулей: ", "Modules: ") + all.Count; i.Main = r.RamGB + GB; },
            i => { var all = Query("Win32_DiskDrive");
                for (int n = 0; n < all.Count; n++) Add(i, "Диск " + (n + 1), "Disk " + (n + 1), Text(all[n], "Model") + ", " + Gib(all[n]["Size"]) + GB + ", " + Text(all[n], "InterfaceType"));
                i.Sub = Lang.Pair("Накопителей: ", "Drives: ") + all.Count; i.Main = string.Join(" + ", all.Select(d => Gib(d["Size"]) + GB)); },
            i => { var b = Query("Win32_BaseBoard").First(); var bios = Query("Win32_BIOS").First();
                Add(i, "Производитель платы", "Board maker", Text(b, "Manufacturer")); Add(i, "Модель платы", "Board model", Text(b, "Product"));
                Add(i, "BIOS", "BIOS", Text(bios, "Manufacturer") + " " + Text(bios, "SMBIOSBIOSVersion")); Add(i, "Дата BIOS", "BIOS date", Date(Text(bios, "ReleaseDate")));
                i.Sub = "BIOS " + Text(bios, "SMBIOSBIOSVersion"); i.Main = Text(b, "Manufacturer") + " " + Text(b, "Product"); },
            i => { var os = Query("Win32_OperatingSystem").First();
                Add(i, "Версия", "Version", Text(os, "Version")); Add(i, "Сборка", "Build", Text(os, "BuildNumber")); Add(i, "Разрядность", "Architecture", Text(os, "OSArchitecture"));
                Add(i, "Установлена", "Installed", Date(Text(os, "InstallDate"))); Add(i, "Имя компьютера", "Computer name", Text(os, "CSName"));
                i.Sub = Text(os, "Version") + ", " + Text(os, "OSArchitecture"); i.Main = Text(os, "Caption"); },
            i => { var all = Screen.AllScreens;
                for (int n = 0; n < all.Length; n++) Add(i, "Монитор " + (n + 1), "Display " + (n + 1), all[n].Bounds.Width + " × " + all[n].Bounds.Height + (all[n].Primary ? Lang.Pair(", основной", ", primary") : ""));
                i.Sub = Lang.Pair("Мониторов: ", "Displays: ") + all.Length; i.Main = Screen.PrimaryScreen.Bounds.Width + " × " + Screen.PrimaryScreen.Bounds.Height; },
            i => { var sound = Query("Win32_SoundDevice"); var net = Query("Win32_NetworkAdapter").Where(a => Convert.ToBoolean(a["PhysicalAdapter"])).ToList();
                foreach (var s in sound) Add(i, "Звук", "Audio", Text(s, "Name"));
                foreach (var a in net) Add(i, "Сеть", "Network", Text(a, "Name") + " " + Text(a, "MACAddress"));
                i.Sub = string.Join(", ", net.Select(a => Text(a, "Name"))); i.Main = string.Join(", ", sound.Select(s => Text(s, "Name"))); },
        };
        // The loop runs nine times, so the diagnostics section is also announced through step,
        // even though it has no filler.
        for (int n = 0; n < 9; n++) {
            Info i = r.Items[n]; step(Lang.Show(i.Name));
            // Wipes the section on failure, so fields added before the exception are not left
            // behind. The section name becomes the diagnostics key.
            if (n < 8) try { parts[n](i); } catch (Exception ex) { i.Main = i.Sub = string.Empty; i.Fields.Clear(); diagnostics.Add(i.Name, ex.Message); }
        }
        // The error count is the number of diagnostics fields, one per failed section.
        diagnostics.Main = Lang.Pair("Ошибок: ", "Errors: ") + diagnostics.Fields.Count;
        diagnostics.Sub = Lang.Pair("Сканирование заняло ", "Scan took ") + clock.Elapsed.TotalSeconds.ToString("0.0", CultureInfo.InvariantCulture) + Lang.Pair(" с", " s");
        return r;
    }
}
