using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

internal sealed partial class AppWindow : Form {
    private int W, H;
    private bool busy;
    [DllImport("user32.dll")] private static extern bool SetProcessDPIAware();
    [STAThread] private static void Main() { SetProcessDPIAware(); Application.EnableVisualStyles(); Application.SetCompatibleTextRenderingDefault(false); Application.Run(new AppWindow()); }
    private readonly Timer motion = new Timer { Interval = 55 };
    private readonly Stopwatch clock = Stopwatch.StartNew();
    private readonly View view = new View();
    private readonly Timer toast = new Timer { Interval = 2300 };
    private readonly ToolTip hint = new ToolTip { InitialDelay = 450, ReshowDelay = 100 };
    private float zoom = 1f, dpi = 1f;

    public AppWindow() {
        Text = "LorroMex   •   BSS 1.4";
        AutoScaleMode = AutoScaleMode.None;
        using (Graphics g = CreateGraphics()) dpi = Math.Max(1f, g.DpiX / 96f);
        Rectangle wa = Screen.PrimaryScreen.WorkingArea;
        float fit = Math.Min(dpi, Math.Min((wa.Width - 24) / 1050f, (wa.Height - 50) / 720f));
        ClientSize = new Size((int)(1050 * fit), (int)(720 * fit));
        MinimumSize = new Size(Math.Min(800, wa.Width - 8), Math.Min(575, wa.Height - 10));
        StartPosition = FormStartPosition.CenterScreen;
        DoubleBuffered = ResizeRedraw = true;
        KeyPreview = true;
        BackColor = Color.FromArgb(16, 20, 31);
        Icon = System.Drawing.Icon.ExtractAssociatedIcon(Application.ExecutablePath);
        toast.Tick += delegate { toast.Stop(); view.Toast = string.Empty; Invalidate(); };
        motion.Tick += delegate { if (WindowState == FormWindowState.Minimized) return; view.Seconds = clock.Elapsed.TotalSeconds; if (W > 0) Invalidate(new Rectangle((int)(W * 0.49 * zoom), 0, ClientSize.Width, ClientSize.Height)); };
        Shown += delegate { motion.Start(); };
    }

    protected override void Dispose(bool disposing) { if (disposing) { motion.Dispose(); toast.Dispose(); hint.Dispose(); } base.Dispose(disposing); }
    private void Notice(string s) { view.Toast = s; toast.Stop(); toast.Start(); Invalidate(); }

    protected override void OnPaint(PaintEventArgs e) {
        base.OnPaint(e);
        if (ClientSize.Width < 10 || ClientSize.Height < 10) return;
        zoom = Math.Min(dpi, Math.Min(ClientSize.Width / 880f, ClientSize.Height / 680f));
        W = (int)(ClientSize.Width / zoom); H = (int)(ClientSize.Height / zoom);
        e.Graphics.ScaleTransform(zoom, zoom);
        view.Draw(e.Graphics, W, H);
    }

    private int At(Point p) { var h = view.Hits.LastOrDefault(x => x.Rect.Contains((int)(p.X / zoom), (int)(p.Y / zoom))); return h == null ? -1 : h.Id; }
    private void ScrollRows(int delta) { if (view.Page == 0) return; view.Scroll = Math.Max(0, Math.Min(view.Scroll + delta, view.Max)); Invalidate(); }
    private void Track(int y) { view.Scroll = Math.Max(0, Math.Min(view.Max, (int)Math.Round((y / zoom - 177f) * view.Max / Math.Max(1, H - 349)))); Invalidate(); }

    protected override void OnMouseMove(MouseEventArgs e) {
        base.OnMouseMove(e);
        if (Capture && e.Button == MouseButtons.Left && view.Hover == 41) { Track(e.Y); return; }
        int id = At(e.Location);
        if (id == view.Hover) return;
        view.Hover = id; Cursor = id >= 0 ? Cursors.Hand : Cursors.Default;
        hint.SetToolTip(this, id == 42 ? "Русский" : id == 43 ? "English"
            : id == 20 ? (view.Data == null ? Lang.T("Сканировать (Enter)", "Scan PC (Enter)") : Lang.T("Обновить (F5)", "Refresh (F5)"))
            : id == 21 ? Lang.T("Скопировать конфигурацию (Ctrl+C)", "Copy system specs (Ctrl+C)")
            : id == 22 ? Lang.T("Сохранить отчёт (Ctrl+S)", "Save report (Ctrl+S)")
            : id == 33 ? Lang.T("Поддержать проект на pcguide.example", "Support the project on pcguide.example")
            : id >= 30 && id <= 32 ? Lang.T("Открыть pcguide.example в браузере", "Open pcguide.example in your browser") : string.Empty);
        Invalidate();
    }
    protected override void OnMouseLeave(EventArgs e) { base.OnMouseLeave(e); view.Hover = -1; Invalidate(); }
    protected override void OnMouseWheel(MouseEventArgs e) { base.OnMouseWheel(e); ScrollRows(-Math.Sign(e.Delta) * 3); }
    protected override void OnMouseDown(MouseEventArgs e) {
        base.OnMouseDown(e); if (e.Button != MouseButtons.Left) return; view.FocusId = -1;
        if (At(e.Location) == 41) { view.Hover = 41; Capture = true; Track(e.Y); }
    }
    protected override void OnMouseClick(MouseEventArgs e) {
        base.OnMouseClick(e); if (e.Button == MouseButtons.Left) Act(At(e.Location)); else if (e.Button == MouseButtons.XButton1) Act(0);
    }
    protected override bool ProcessCmdKey(ref Message msg, Keys key) {
        if (busy && (key == Keys.Return || key == Keys.Space || key == Keys.F5)) return true;
        if (view.Data == null && (key == Keys.Return || key == Keys.Space) && view.FocusId < 0) { Scan(); return true; }
        switch (key) {
            case Keys.F5: Act(20); break; case Keys.Control | Keys.C: Act(21); break; case Keys.Control | Keys.S: Act(22); break;
            case Keys.Back: case Keys.Escape: Act(0); break;
            case Keys.Home: ScrollRows(-view.Max); break; case Keys.End: ScrollRows(view.Max); break;
            case Keys.Down: ScrollRows(1); break; case Keys.Up: ScrollRows(-1); break; case Keys.Next: ScrollRows(8); break; case Keys.Prior: ScrollRows(-8); break;
            case Keys.Left: Act((view.Page + 9) % 10); break; case Keys.Right: Act((view.Page + 1) % 10); break;
            case Keys.Tab: case Keys.Tab | Keys.Shift: {
                var ids = view.Hits.Select(x => x.Id).Where(x => x != 41).Distinct().ToList();
                if (ids.Count > 0) { int i = ids.IndexOf(view.FocusId); view.FocusId = ids[(i + (key == Keys.Tab ? 1 : -1) + ids.Count) % ids.Count]; Invalidate(); } break;
            }
            case Keys.Space: case Keys.Return: Act(view.FocusId); break;
            default: return base.ProcessCmdKey(ref msg, key);
        }
        return true;
    }

    private void Act(int id) {
        if (id < 0 || busy) return;
        if (id == 42 || id == 43) {
            bool persisted = Lang.Select(id == 43);
            hint.RemoveAll(); view.Toast = string.Empty; view.Hover = -1;
            if (!persisted) Notice(Lang.T("Язык изменён только до закрытия окна", "Language changed for this session only"));
            Invalidate(); return;
        }
        if (view.Data == null && id != 20 && id != 30 && id != 32) return;
        if (id < 10) { view.Page = id; view.Scroll = 0; view.Toast = string.Empty; Invalidate(); return; }
        if (id == 20) { Scan(); return; }
        if (id >= 30 && id <= 33) {
            string link = "https://pcguide.example/" + (id == 30 ? "games" : id == 31 ? "podbor-pk" : "");
            if (id == 33) link = "https://pcguide.example/support?utm_source=bss&utm_medium=desktop&utm_campaign=support&utm_content=v1_4";
            if (id == 30 && view.Data != null) link = view.Data.CatalogLink();
            try { Process.Start(new ProcessStartInfo(link) { UseShellExecute = true }); }
            catch { Notice(Lang.T("Не удалось открыть браузер. Каталог доступен на pcguide.example/games", "Could not open browser. Visit pcguide.example/games")); }
            return;
        }
        if (busy || view.Data == null) return;
        if (id == 21) { try { Clipboard.SetText(view.Data.Text(true, false)); Notice(Lang.T("Конфигурация скопирована в буфер обмена", "System specs copied to clipboard")); } catch { Notice(Lang.T("Буфер обмена занят. Повторите попытку.", "Clipboard busy. Please try again.")); } }
        if (id == 22) using (SaveFileDialog d = new SaveFileDialog()) {
            d.Filter = Lang.T("Отчёт HTML (*.html)|*.html|Текстовый отчёт (*.txt)|*.txt", "HTML report (*.html)|*.html|Text report (*.txt)|*.txt");
            d.FileName = "BSS-" + DateTime.Now.ToString("yyyy-MM-dd-HHmmss"); d.AddExtension = true;
            d.OverwritePrompt = true; d.DefaultExt = string.Empty; d.RestoreDirectory = true;
            if (d.ShowDialog(this) != DialogResult.OK) return;
            try {
                string ext = Path.GetExtension(d.FileName).ToLowerInvariant();
                if (ext != ".html" && ext != ".txt") { Notice(Lang.T("Выберите формат .html или .txt", "Choose .html or .txt")); return; }
                File.WriteAllText(d.FileName, view.Data.Text(false, ext == ".html"), new UTF8Encoding(true)); Notice(Lang.T("Отчёт сохранён", "Report saved"));
            } catch (Exception ex) { MessageBox.Show(this, ex.Message, Lang.T("Не удалось сохранить файл", "Could not save file"), MessageBoxButtons.OK, MessageBoxIcon.Warning); }
        }
    }

    private void Scan() {
        busy = true; view.Step = Lang.T("Подготовка…", "Starting…"); Invalidate();
        Task.Run(() => ScanPC()).ContinueWith(t => { view.Data = t.Result; view.Step = string.Empty; busy = false; Invalidate(); }, TaskScheduler.FromCurrentSynchronizationContext());
    }

    private Report ScanPC() {
        return Probe.Read(x => {
            if (IsDisposed || !IsHandleCreated) return;
            BeginInvoke(new Action(() => { if (busy) { view.Step = x; Invalidate(); } }));
        });
    }
}
