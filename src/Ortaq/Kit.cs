/*
 * Provides a shared window frame and a standard about dialog for the tools in this namespace. The
 * frame builds a white header with logo, title, subtitle and a right-aligned button strip, then a
 * two-color stripe, a status footer and a padded body panel. Subclasses add their buttons to the
 * strip and their content to the body, and report to the footer through Status. The logo, the
 * header's about button and F1 all open the about dialog. With a --kyshot= argument, the frame
 * waits after showing, lets the subclass prepare a scene, saves a capture as PNG and exits.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ObleRio
{
    public class KyForm : Form
    {
        /// <summary>
        /// Content area that takes whatever space the header, stripe and footer leave.
        /// </summary>
        protected readonly Panel Body;
        /// <summary>
        /// Right-docked, auto-sized flow of header buttons; controls added later appear to the
        /// right of earlier ones.
        /// </summary>
        protected readonly FlowLayoutPanel HeaderButtons;
        private readonly Label _status;
        private readonly string _title, _subtitle, _aboutText;
        /// <summary>
        /// Window to capture instead of this one; ShowCentered sets it.
        /// </summary>
        protected Form ShotTarget;

        public KyForm(string title, string subtitle, string aboutText)
        {
            _title = title; _subtitle = subtitle; _aboutText = aboutText;
            Text = title + " – ObleRio";
            Icon = Ky.AppIcon;
            Font = Ky.UiFont; BackColor = Ky.Back;
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            StartPosition = FormStartPosition.CenterScreen;
            MinimumSize = new Size(900, 600); Size = new Size(1200, 780);

            // Head
            var head = new Panel { Dock = DockStyle.Top, Height = 68, BackColor = Color.White };
            var logo = new PictureBox { Image = Ky.Mark, SizeMode = PictureBoxSizeMode.Zoom, Size = new Size(48, 48), Location = new Point(14, 10), Cursor = Cursors.Hand };
            logo.Click += (s, e) => ShowAbout();
            var lt = new Label { Text = title, Font = Ky.TitleFont, ForeColor = Ky.Dark, AutoSize = true, Location = new Point(70, 9) };
            var ls = new Label { Text = subtitle, Font = Ky.SubFont, ForeColor = Ky.Gray, AutoSize = true, Location = new Point(72, 40) };
            HeaderButtons = new FlowLayoutPanel { Dock = DockStyle.Right, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false, Padding = new Padding(0, 18, 12, 0), BackColor = Color.White };
            HeaderButtons.Controls.Add(Ky.Btn("ObleRio haqqında", false, (s, e) => ShowAbout()));
            head.Controls.AddRange(new Control[] { HeaderButtons, logo, lt, ls });

            // qırmızı/sarı zolaq
            var stripe = new Panel { Dock = DockStyle.Top, Height = 4 };
            stripe.Paint += (s, e) =>
            {
                // Red takes 62% of the width and yellow the rest: at 1000 pixels, that is 620 and
                // 380.
                int r = stripe.Width * 62 / 100;
                using (var b1 = new SolidBrush(Ky.Red)) e.Graphics.FillRectangle(b1, 0, 0, r, 4);
                using (var b2 = new SolidBrush(Ky.Yellow)) e.Graphics.FillRectangle(b2, r, 0, stripe.Width - r, 4);
            };
            // The split depends on width, so the stripe is repainted on every resize.
            stripe.Resize += (s, e) => stripe.Invalidate();

            // Foot
            var foot = new Panel { Dock = DockStyle.Bottom, Height = 28, BackColor = Ky.Dark };
            _status = new Label { Dock = DockStyle.Fill, ForeColor = Color.White, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(10, 0, 0, 0), Text = "Hazırdır" };
            var fl = new LinkLabel { Dock = DockStyle.Right, AutoSize = true, TextAlign = ContentAlignment.MiddleRight, Padding = new Padding(0, 6, 10, 0), Text = "ObleRio · 1C proqramlaşdırma və təhsil mərkəzi · oblerio.example", LinkColor = Ky.Yellow, ActiveLinkColor = Color.White, LinkBehavior = LinkBehavior.HoverUnderline };
            // Only the trailing site name is clickable: the link area starts at the text length
            // minus that name's length.
            fl.LinkArea = new LinkArea(fl.Text.Length - "oblerio.example".Length, "oblerio.example".Length);
            fl.LinkClicked += (s, e) => Ky.OpenUrl("https://oblerio.example");
            foot.Controls.Add(_status); foot.Controls.Add(fl);

            Body = new Panel { Dock = DockStyle.Fill, Padding = new Padding(12), BackColor = Ky.Back };
            // Docking is laid out from the last-added control first. The footer and header
            // therefore take the edges, the stripe sits just under the header, and Body, added
            // first, fills the rest.
            Controls.Add(Body);
            Controls.Add(stripe);
            Controls.Add(head);
            Controls.Add(foot);

            // KeyPreview lets the form see F1 before whichever child control has focus.
            KeyPreview = true;
            KeyDown += (s, e) => { if (e.KeyCode == Keys.F1) { ShowAbout(); e.Handled = true; } };

            // avtomat çəkmə (yoxlama üçün)
            string shot = Environment.GetCommandLineArgs().FirstOrDefault(a => a.StartsWith("--kyshot="));
            // The capture path runs only when some argument starts with --kyshot=.
            if (shot != null)
            {
                bool about = Environment.GetCommandLineArgs().Contains("--kyabout");
                Shown += async (s, e) =>
                {
                    // The delays give the window time to finish layout and painting before each
                    // step.
                    await Task.Delay(1500);
                    // Errors from the subclass preparation are swallowed, so a capture is still
                    // taken.
                    try { await PrepareShotAsync(); } catch { }
                    await Task.Delay(1500);
                    Form target = ShotTarget ?? this;
                    // With --kyabout, the about dialog is captured instead. It is shown modeless
                    // so this handler can continue.
                    if (about)
                    {
                        var ab = new KyAbout(_title, _subtitle, _aboutText) { StartPosition = FormStartPosition.CenterParent };
                        ab.Show(this); target = ab;
                        await Task.Delay(800);
                    }
                    // TopMost, Activate and Refresh bring the target forward and repaint it before
                    // the screen is copied.
                    target.TopMost = true; target.Activate(); target.Refresh();
                    await Task.Delay(600);
                    var rect = target.Bounds;
                    RECT wr;
                    // When the native call for attribute 9 returns 0, its rectangle replaces
                    // Bounds; otherwise Bounds is used unchanged.
                    if (DwmGetWindowAttribute(target.Handle, 9, out wr, System.Runtime.InteropServices.Marshal.SizeOf(typeof(RECT))) == 0)
                        rect = Rectangle.FromLTRB(wr.L, wr.T, wr.R, wr.B);
                    using (var b = new Bitmap(rect.Width, rect.Height))
                    {
                        // Copies pixels from the screen, so anything lying over the rectangle is
                        // captured too.
                        using (var g = Graphics.FromImage(b)) g.CopyFromScreen(rect.Location, Point.Empty, rect.Size);
                        // Substring(9) removes the nine-character --kyshot= prefix, leaving the
                        // output path.
                        b.Save(shot.Substring(9), System.Drawing.Imaging.ImageFormat.Png);
                    }
                    // The process exits after a single capture.
                    Application.Exit();
                };
            }
        }

        [System.Runtime.InteropServices.DllImport("dwmapi.dll")]
        private static extern int DwmGetWindowAttribute(IntPtr hwnd, int attr, out RECT rect, int size);
        /// <summary>
        /// Four sequential ints in left, top, right, bottom order, filled by the native call.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        private struct RECT { public int L, T, R, B; }

        // --kyshot üçün
        protected virtual void PrepareShot() { }
        // butaforiya ekranı açmaq üçün override
        protected virtual Task PrepareShotAsync() { PrepareShot(); return Task.CompletedTask; }
        // çəkmə butaforiya pəncərə göstərəndə, onu mərkəzləyib hədəflə
        protected void ShowCentered(Form f)
        {
            // Position is set after Show so the form's real size is known. The form then becomes
            // the capture target.
            f.StartPosition = FormStartPosition.Manual;
            f.Show(this);
            // For a 1200×780 window at (100, 50) and a 400×300 form, the result is (100 + 400, 50
            // + 240) = (500, 290).
            f.Location = new Point(Left + (Width - f.Width) / 2, Top + (Height - f.Height) / 2);
            ShotTarget = f;
        }

        /// <summary>
        /// The setter repaints the label at once, so the text appears even while the UI thread is
        /// busy.
        /// </summary>
        public string Status { get => _status.Text; set { _status.Text = value; _status.Refresh(); } }

        public void ShowAbout()
        {
            // Modal; the dialog is disposed once it closes.
            using (var ab = new KyAbout(_title, _subtitle, _aboutText)) ab.ShowDialog(this);
        }
    }

    // Standart "ObleRio haqqında" pəncərəsi
    public class KyAbout : Form
    {
        /// <summary>
        /// The form sizes itself to a one-column stack: logo beside title, version line and app
        /// text, then a stripe, a block of fixed text and a button row.
        /// </summary>
        public KyAbout(string app, string subtitle, string aboutApp)
        {
            Text = "ObleRio haqqında"; Icon = Ky.AppIcon;
            Font = Ky.UiFont; BackColor = Color.White;
            FormBorderStyle = FormBorderStyle.FixedDialog; MaximizeBox = false; MinimizeBox = false;
            ShowInTaskbar = false; StartPosition = FormStartPosition.CenterParent;
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoSize = true; AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Padding = new Padding(20);

            // Each label wraps at width w, and its height grows as needed.
            Label L(string t, Font f, Color c, int w, Padding m) => new Label { Text = t, Font = f, ForeColor = c, AutoSize = true, MaximumSize = new Size(w, 0), Margin = m };

            var stack = new TableLayoutPanel { ColumnCount = 1, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Location = new Point(20, 20) };

            var row = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Margin = new Padding(0) };
            var lg = new PictureBox { Image = Ky.Logo, SizeMode = PictureBoxSizeMode.Zoom, Size = new Size(200, 200), Margin = new Padding(0, 0, 16, 0) };
            var col = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false, Margin = new Padding(0) };
            col.Controls.Add(L(app, Ky.TitleFont, Ky.Dark, 424, new Padding(0, 4, 0, 2)));
            col.Controls.Add(L("Versiya " + Ky.Version + " · pulsuz tətbiq", Ky.SubFont, Ky.Gray, 424, new Padding(2, 0, 0, 10)));
            col.Controls.Add(L(aboutApp, Ky.UiFont, Ky.Dark, 424, new Padding(2, 0, 0, 0)));
            row.Controls.Add(lg, 0, 0); row.Controls.Add(col, 1, 0);
            stack.Controls.Add(row);

            // ObleRio haqqında
            var sep = new Panel { Size = new Size(640, 3), Margin = new Padding(0, 14, 0, 10) };
            sep.Paint += (s, e) =>
            {
                // Uses the same 62% red and yellow split as the frame's stripe.
                e.Graphics.FillRectangle(new SolidBrush(Ky.Red), 0, 0, sep.Width * 62 / 100, 3);
                e.Graphics.FillRectangle(new SolidBrush(Ky.Yellow), sep.Width * 62 / 100, 0, sep.Width, 3);
            };
            stack.Controls.Add(sep);
            stack.Controls.Add(L("ObleRio – 1C proqramlaşdırma və təhsil mərkəzi", Ky.UiBold, Ky.Red, 640, new Padding(0, 0, 0, 6)));
            stack.Controls.Add(L("ObleRio Bakıda fəaliyyət göstərən komandadır: 1C proqramlaşdırma, sistem inteqrasiyası, n8n əsaslı biznes avtomatlaşdırması və 1C təlimləri (fərdi və korporativ kurslar) üzrə xidmət göstərir.", Ky.UiFont, Ky.Dark, 640, new Padding(0, 0, 0, 8)));
            stack.Controls.Add(L("oblerio.example saytında pulsuz 1C emalları, onlayn alətlər (əmək haqqı, kredit, ƏDV kalkulyatorları, QR Studio), 1C xətaları kataloqu, kurs proqramı və məqalələr var. Bu tətbiq ObleRio tərəfindən pulsuz paylanır.", Ky.UiFont, Ky.Dark, 640, new Padding(0, 0, 0, 8)));
            stack.Controls.Add(L("Sayt: oblerio.example   ·   Telefon: +994 00 000 00 00", Ky.UiFont, Ky.Gray, 640, new Padding(0, 0, 0, 12)));

            // Right-to-left flow puts the first-added close button at the right edge, with the
            // site button to its left.
            var btns = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Size = new Size(640, 40), Margin = new Padding(0) };
            var ok = Ky.Btn("Bağla", false, (s, e) => Close());
            var web = Ky.Btn("oblerio.example saytına keç", true, (s, e) => Ky.OpenUrl("https://oblerio.example"));
            btns.Controls.Add(ok); btns.Controls.Add(web);
            stack.Controls.Add(btns);

            // Both Enter and Escape trigger the close button.
            AcceptButton = ok; CancelButton = ok;
            Controls.Add(stack);
        }
    }
}
