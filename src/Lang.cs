using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

internal static class Lang {
    public static bool English = Load(CultureInfo.CurrentUICulture);
    private static string Preference {
        get {
            string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            if (string.IsNullOrEmpty(root)) throw new IOException();
            return Path.Combine(root, "LorroMex", "language.txt");
        }
    }
    public static bool Load(CultureInfo ui) {
        try {
            string value = File.ReadAllText(Preference).Trim();
            if (value == "ru" || value == "en") return value == "en";
        } catch (Exception) { }
        return ui.TwoLetterISOLanguageName != "ru";
    }
    public static bool Select(bool english) {
        English = english;
        try {
            string path = Preference;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, english ? "en" : "ru"); return true;
        } catch (Exception) { return false; }
    }
    public static string T(string ru, string en) { return English ? en : ru; }
    public static string Pair(string ru, string en) { return "\u001E" + ru + "\u001F" + en + "\u001D"; }
    private static readonly Regex Parts = new Regex("\u001e(.*?)\u001f(.*?)\u001d", RegexOptions.Singleline);
    public static string Show(string s) { return s != null && s.IndexOf('\u001e') >= 0 ? Parts.Replace(s, m => m.Groups[English ? 2 : 1].Value) : s; }
}
