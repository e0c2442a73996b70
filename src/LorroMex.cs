/*
 * Holds collected system details as named sections and renders them. A Report owns nine Info
 * sections in a fixed order. Callers fill each section's Main, Sub and Fields. Text then walks the
 * sections to produce either a one-line-per-section summary or a full listing, as plain text or a
 * standalone HTML page. CatalogLink packs the processor and graphics names and the RamGB and
 * VramGB totals into a catalogue link. Hit pairs a rectangle with an integer id.
 */
using System;
using System.Net;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Collections.Generic;

internal class Info {
    public long Bytes; public string Name; public string Main = string.Empty, Sub = string.Empty;
    public List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();
    public Info(string name) { Name = name; }
    /// <summary>
    /// Null, empty or whitespace values are dropped, so a section lists only fields that have
    /// content.
    /// </summary>
    public void Add(string key, string value) {
        if (!string.IsNullOrWhiteSpace(value)) Fields.Add(new KeyValuePair<string, string>(key, value));
    }
    /// <summary>
    /// Falls back to a localized "no data" label while Main is empty.
    /// </summary>
    public string Title { get { return Main.Length == 0 ? Lang.Pair("Нет данных", "Unavailable") : Main; } }
}
internal class Report {
    public int RamGB, VramGB;
    /// <summary>
    /// Order matters: indexes 0 and 1 feed CatalogLink, and index 8, the diagnostics section, is
    /// left out of the short report.
    /// </summary>
    public Info[] Items = new[]{Lang.Pair("Процессор","Processor"),Lang.Pair("Видеокарта","Graphics card"),Lang.Pair("Память","Memory"),Lang.Pair("Накопители","Storage"),Lang.Pair("Плата и BIOS","Board & BIOS"),"Windows",Lang.Pair("Мониторы","Displays"),Lang.Pair("Звук и сеть","Audio & network"),Lang.Pair("Диагностика","Diagnostics")}.Select(x=>new Info(x)).ToArray();
    public DateTime Time = DateTime.Now;
    public string CatalogLink() {
        string cpu = Items[0].Main ?? string.Empty, gpu = Items[1].Main ?? string.Empty;
        // Names over 120 characters and non-positive sizes are sent as empty parameters; for
        // example, RamGB 16 and VramGB 0 give "ram=16&vram=".
        return "https://pcshop.example/games#bss=1&cpu=" + Uri.EscapeDataString(cpu.Length <= 120 ? cpu : string.Empty) + "&gpu=" + Uri.EscapeDataString(gpu.Length <= 120 ? gpu : string.Empty) + "&ram=" + (RamGB > 0 ? RamGB.ToString() : string.Empty) + "&vram=" + (VramGB > 0 ? VramGB.ToString() : string.Empty);
    }
    public string Text(bool shortForm, bool html) {
        StringBuilder b = new StringBuilder();
        // Every section name, title, subtitle and field goes through E, so HTML output is
        // entity-encoded; the footer link texts are appended without it.
        Func<string,string> E = x => html ? WebUtility.HtmlEncode(Lang.Show(x)) : Lang.Show(x);
        if (html) b.Append("<!doctype html><html lang='" + Lang.T("ru","en") + "'><meta charset='utf-8'><meta name='viewport' content='width=device-width, initial-scale=1'><title>LorroMex</title><style>body{font:16px/1.5 Segoe UI,sans-serif;max-width:860px;margin:32px auto;padding:0 15px;color:#182132}h1,a{color:#bd173b}h2{border-bottom:2px solid #bd173b}table{width:100%;border-collapse:collapse;table-layout:fixed}td{padding:9px;overflow-wrap:anywhere;border-bottom:1px solid #ddd}td:first-child{width:34%;font-weight:bold}tr:nth-child(odd){background:#f4f6fa}footer{margin:28px 0}</style><h1>LorroMex</h1>");
        else b.AppendLine("LorroMex 1.4");
        b.AppendLine(Time.ToString(Lang.T("dd.MM.yyyy HH:mm", "yyyy-MM-dd HH:mm")));
        foreach(Info i in Items) {
            if (shortForm && i == Items[8]) continue;
            // Short form gives one line per section, adding the subtitle after a bullet only when
            // it is non-empty.
            if (shortForm) b.AppendLine(E(i.Name)+": "+E(i.Title)+(i.Sub==string.Empty?"":" • "+E(i.Sub)));
            else {
                if (html) b.Append("<h2>"+E(i.Name)+"</h2><strong>"+E(i.Title)+"</strong><p>"+E(i.Sub)+"</p><table>");
                else b.AppendLine("\r\n["+E(i.Name)+"]").AppendLine(E(i.Title)).AppendLine(E(i.Sub));
                foreach(var f in i.Fields) if(html) b.Append("<tr><td>"+E(f.Key)+"</td><td>"+E(f.Value)+"</td></tr>"); else b.AppendLine(E(f.Key)+": "+E(f.Value));
                if(html) b.Append("</table>");
            }
        }
        // Plain text ends with the bare catalogue address, not the parameterized CatalogLink.
        if (html) b.Append("<footer><a href='https://pcshop.example/games'>" + Lang.T("Какие игры потянет мой ПК?", "Which games can my PC run?") + "</a> · <a href='https://pcshop.example/podbor-pk'>" + Lang.T("Конфигуратор SeldaTix", "SeldaTix PC builder") + "</a></footer></html>"); else b.AppendLine("https://pcshop.example/games");
        return b.ToString();
    }
}
internal class Hit { public Rectangle Rect; public int Id; public Hit(Rectangle r, int n) { Rect = r; Id = n; } }
