/*
 * Paints the whole window from its public state and records each clickable rectangle under a
 * numeric id in Hits. Before a scan (Data null) it shows an intro, a scan button and a spinner.
 * After a scan it shows ten tabs, then either a 3×3 overview or one section's scrollable field
 * list, followed by action buttons. Draw also writes Max and clamps Scroll, so both are valid only
 * after a frame has been painted.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

internal sealed class View {
    public string Toast = string.Empty, Step = string.Empty;
    public double Seconds;
    /// <summary>
    /// Page 0 is the overview and pages 1–9 show Items[Page - 1]. Hover and FocusId hold hit ids,
    /// and -1 matches none.
    /// </summary>
    public int Page, Scroll, Max, Hover = -1, FocusId = -1;
    public Report Data;
    public List<Hit> Hits = new List<Hit>();
    private static readonly Color Back = Color.FromArgb(16, 20, 31), Panel = Color.FromArgb(30, 37, 54), Accent = ColorTranslator.FromHtml("#bd173b"), Pink = Color.FromArgb(236, 96, 124), Gray = Color.FromArgb(150, 160, 182);
    private static readonly Font Small = new Font("Segoe UI", 13, GraphicsUnit.Pixel), Bold = new Font("Segoe UI", 15, FontStyle.Bold, GraphicsUnit.Pixel), Big = new Font("Segoe UI", 30, FontStyle.Bold, GraphicsUnit.Pixel);
    private static readonly StringFormat Clip = new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter, LineAlignment = StringAlignment.Center }, Center = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };

    private static void Write(Graphics g, string s, Font f, Color c, RectangleF r, StringFormat sf) { using (var b = new SolidBrush(c)) g.DrawString(s, f, b, r, sf); }
    private static void Fill(Graphics g, Color c, Rectangle r) { using (var b = new SolidBrush(c)) g.FillRectangle(b, r); }
    /// <summary>
    /// Registers the rectangle under its id. It then draws the hover tint and the dotted focus
    /// frame only when that id matches.
    /// </summary>
    private void Hit(Graphics g, int id, Rectangle r) {
        Hits.Add(new Hit(r, id));
        if (Hover == id) Fill(g, Color.FromArgb(36, 255, 255, 255), r);
        if (FocusId == id) using (var p = new Pen(Color.White, 2) { DashStyle = DashStyle.Dot }) g.DrawRectangle(p, Rectangle.Inflate(r, 3, 3));
    }
    private void Button(Graphics g, int id, Rectangle r, string s, bool main) { Fill(g, main ? Accent : Panel, r); Write(g, s, Bold, Color.White, r, Center); Hit(g, id, r); }
    /// <summary>
    /// Sizes the link to its measured text plus 8 pixels and returns an x 20 pixels past its right
    /// edge, which chains the footer links.
    /// </summary>
    private int Link(Graphics g, int id, int x, int y, string s) { var r = new Rectangle(x, y, (int)g.MeasureString(s, Small).Width + 8, 26); Write(g, s, Small, Pink, r, Center); Hit(g, id, r); return r.Right + 20; }
    private void Spinner(Graphics g, float x, float y, float radius, double speed) {
        for (int k = 0; k < 12; k++) {
            // Twelve dots sit 30 degrees apart and rotate by Seconds × speed radians. Alpha rises
            // from 30 to 228 around the ring, which draws a fading tail.
            double a = k * Math.PI / 6 + Seconds * speed; float d = radius / 4;
            using (var b = new SolidBrush(Color.FromArgb(30 + k * 18, Accent))) g.FillEllipse(b, x + (float)Math.Cos(a) * radius - d / 2, y + (float)Math.Sin(a) * radius - d / 2, d, d);
        }
    }

    public void Draw(Graphics g, int W, int H) {
        // Hits is rebuilt on every frame, so hit testing matches the last painted layout.
        Hits.Clear(); g.Clear(Back); g.SmoothingMode = SmoothingMode.AntiAlias;
        Write(g, "LorroMex", Big, Accent, new RectangleF(24, 12, 170, 48), Clip); Write(g, "BSS 1.4", Small, Gray, new RectangleF(190, 26, 80, 24), Clip);
        Button(g, 42, new Rectangle(W - 122, 18, 46, 30), "RU", !Lang.English); Button(g, 43, new Rectangle(W - 70, 18, 46, 30), "EN", Lang.English);
        if (Data == null) {
            Write(g, Lang.T("Что внутри вашего ПК?", "What is inside your PC?"), Big, Color.White, new RectangleF(48, 140, W * 0.44f, 50), Clip);
            Write(g, Lang.T("Процессор, видеокарта, память, накопители, Windows и мониторы — за несколько секунд, с отчётом для копирования и сохранения.", "Processor, graphics, memory, storage, Windows and displays in a few seconds, with a report to copy and save."), Small, Gray, new RectangleF(48, 200, W * 0.42f, 70), StringFormat.GenericDefault);
            Button(g, 20, new Rectangle(48, 300, 240, 56), Lang.T("Сканировать ПК", "Scan PC"), true);
            Spinner(g, W * 0.74f, H / 2 - 40, 100, Step.Length > 0 ? 4 : 0.4);
            Write(g, Step, Bold, Color.White, new RectangleF(W * 0.5f, H / 2 + 90, W * 0.48f, 30), Center);
        } else {
            // Ten equal tabs, 100 pixels each at W = 1050. Tab t shows section t - 1, and its hit
            // id equals the page it selects.
            int tab = (W - 48) / 10;
            for (int t = 0; t < 10; t++) {
                var r = new Rectangle(24 + t * tab, 70, tab - 4, 36); Fill(g, t == Page ? Accent : Panel, r);
                Write(g, t == 0 ? Lang.T("Обзор", "Overview") : Lang.Show(Data.Items[t - 1].Name), Small, Color.White, Rectangle.Inflate(r, -3, 0), Center); Hit(g, t, r);
            }
            if (Page == 0) {
                int cw = (W - 48) / 3, ch = (H - 294) / 3;
                for (int n = 0; n < 9; n++) {
                    // Card n gets hit id n + 1, the same id as its section's tab.
                    Info i = Data.Items[n]; var r = new Rectangle(24 + n % 3 * cw, 122 + n / 3 * ch, cw - 10, ch - 10); Fill(g, Panel, r);
                    Write(g, Lang.Show(i.Name), Small, Pink, new RectangleF(r.X + 14, r.Y + 10, r.Width - 28, 22), Clip);
                    Write(g, Lang.Show(i.Title), Bold, Color.White, new RectangleF(r.X + 14, r.Y + 36, r.Width - 28, 26), Clip);
                    Write(g, Lang.Show(i.Sub), Small, Gray, new RectangleF(r.X + 14, r.Y + 64, r.Width - 28, 22), Clip); Hit(g, n + 1, r);
                }
            } else {
                // fit is the number of 30-pixel rows between the header and the buttons: at H =
                // 720 it is (720 - 349) / 30 = 12.
                Info i = Data.Items[Page - 1]; int fit = (H - 349) / 30; float key = W * 0.3f;
                // Clamping keeps a stale Scroll from a longer section from running past the end.
                // Example: 40 fields with fit 12 give Max 28, and Scroll 99 becomes 28.
                Max = Math.Max(0, i.Fields.Count - fit); Scroll = Math.Min(Scroll, Max);
                Write(g, Lang.Show(i.Title), Bold, Color.White, new RectangleF(24, 116, W - 48, 30), Clip); Write(g, Lang.Show(i.Sub), Small, Gray, new RectangleF(24, 144, W - 48, 26), Clip);
                for (int k = 0; k < fit && Scroll + k < i.Fields.Count; k++) {
                    var f = i.Fields[Scroll + k]; int y = 177 + k * 30; if (k % 2 == 0) Fill(g, Panel, new Rectangle(24, y, W - 88, 30));
                    Write(g, Lang.Show(f.Key), Small, Gray, new RectangleF(36, y, key - 12, 30), Clip); Write(g, Lang.Show(f.Value), Small, Color.White, new RectangleF(36 + key, y, W - 136 - key, 30), Clip);
                }
                if (Max > 0) {
                    // The thumb is proportional to the visible share but at least 30 pixels tall.
                    // For 40 fields it is 371 × 12 / 40 = 111, and it slides down the track as
                    // Scroll goes from 0 to Max.
                    var track = new Rectangle(W - 50, 177, 14, H - 349); int thumb = Math.Max(30, track.Height * fit / i.Fields.Count);
                    Fill(g, Panel, track); Fill(g, Accent, new Rectangle(track.X, 177 + (track.Height - thumb) * Scroll / Max, 14, thumb)); Hit(g, 41, track);
                }
            }
            // Refresh shares id 20 with the scan button shown before a scan.
            Button(g, 20, new Rectangle(24, H - 150, 170, 44), Lang.T("Обновить", "Refresh"), true);
            Button(g, 21, new Rectangle(206, H - 150, 230, 44), Lang.T("Скопировать конфигурацию", "Copy system specs"), false);
            Button(g, 22, new Rectangle(448, H - 150, 170, 44), Lang.T("Сохранить отчёт", "Save report"), false);
            if (Step.Length > 0) { Spinner(g, W - 230, H - 128, 16, 4); Write(g, Step, Small, Color.White, new RectangleF(W - 204, H - 142, 180, 28), Clip); }
        }
        // Links 31 and 33 are drawn only when Data is set.
        int x = Link(g, 30, 24, H - 70, Lang.T("Какие игры потянет мой ПК?", "Which games can my PC run?"));
        if (Data != null) x = Link(g, 31, x, H - 70, Lang.T("Подбор ПК", "PC builder"));
        x = Link(g, 32, x, H - 70, "pcguide.example");
        if (Data != null) Link(g, 33, x, H - 70, Lang.T("Поддержать проект", "Support the project"));
        if (Toast.Length > 0) {
            int w = (int)g.MeasureString(Toast, Bold).Width + 40; var r = new Rectangle((W - w) / 2, H - 214, w, 38);
            Fill(g, Color.FromArgb(235, 60, 66, 84), r); Write(g, Toast, Bold, Color.White, r, Center);
        }
    }
}
