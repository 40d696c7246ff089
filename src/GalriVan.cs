/*
 * Supplies the launcher's dark-themed WinForms pieces: a context-menu renderer with its color
 * table, a borderless rounded dialog that asks where to install a game, a gradient progress bar, a
 * gradient background panel and the shared color palette. The menu renderer paints backgrounds,
 * hover and text itself and hands every other part to the base renderer, which draws it with
 * colors from the custom table; both read their colors from the palette class. The install dialog
 * is only reachable through its static ShowChoosePath helper, which fills in a default folder,
 * shows the form modally and turns the dialog result into a path or null. GameJson is a plain
 * holder of string settings with no logic of its own.
 */
using GalriVan.Properties;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace GalriVan
{
    /// <summary>
    /// Fills context-menu backgrounds and the image margin with the elevated surface color and
    /// paints only the selected item in the hover color. Everything it does not override is drawn
    /// by the base renderer using DarkMenuColorTable.
    /// </summary>
    internal sealed class DarkRoundedMenuRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Captured once from LauncherTheme when the type is first used; later palette changes are
        /// not seen.
        /// </summary>
        private static readonly Color BackColor = LauncherTheme.SurfaceElevated;
        private static readonly Color HoverColor = LauncherTheme.ButtonSecondaryHover;
        private static readonly Color TextColor = LauncherTheme.TextPrimary;

        public DarkRoundedMenuRenderer() : base(new DarkMenuColorTable()) { }

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            // Only ContextMenuStrip gets the flat fill; other strips fall back to the base
            // renderer and its color table.
            if (e.ToolStrip is ContextMenuStrip) { using (var b = new SolidBrush(BackColor)) e.Graphics.FillRectangle(b, e.AffectedBounds); }
            else base.OnRenderToolStripBackground(e);
        }

        protected override void OnRenderImageMargin(ToolStripRenderEventArgs e)
        {
            using (var b = new SolidBrush(BackColor)) e.Graphics.FillRectangle(b, e.AffectedBounds);
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            // Unselected items get no fill, so the strip background painted above shows through.
            if (e.Item.Selected)
            {
                // The item graphics are in the item's own coordinates, so the rectangle starts at
                // the origin and spans the item's size.
                var r = new Rectangle(Point.Empty, e.Item.Size);
                using (var b = new SolidBrush(HoverColor)) e.Graphics.FillRectangle(b, r);
            }
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            // The color is set before calling base, so every item's text is drawn with the theme
            // color whatever its own ForeColor is.
            e.TextColor = TextColor;
            base.OnRenderItemText(e);
        }
    }

    /// <summary>
    /// All three image-margin gradient stops return the same color, which makes the margin a flat
    /// band rather than a gradient.
    /// </summary>
    internal sealed class DarkMenuColorTable : ProfessionalColorTable
    {
        public override Color MenuBorder { get { return LauncherTheme.ButtonSecondary; } }
        public override Color MenuItemSelected { get { return LauncherTheme.ButtonSecondaryHover; } }
        public override Color ImageMarginGradientBegin { get { return LauncherTheme.SurfaceElevated; } }
        public override Color ImageMarginGradientMiddle { get { return LauncherTheme.SurfaceElevated; } }
        public override Color ImageMarginGradientEnd { get { return LauncherTheme.SurfaceElevated; } }
        public override Color ToolStripDropDownBackground { get { return LauncherTheme.SurfaceElevated; } }
    }

    /// <summary>
    /// Every value is kept as a string; nothing here parses, splits or checks them.
    /// </summary>
    public class GameJson
    {
        public string game_name { get; set; }
        public string base_url { get; set; }
        public string base_folder { get; set; }
        public string logo_url { get; set; }
        public string mini_logo_url { get; set; }
        public string banner_url { get; set; }
        public string status { get; set; }
        public string executable { get; set; }
        public string delete_file_if_exists { get; set; }
        public string delete_folder_if_exists { get; set; }
        public string ignore_file_on_update { get; set; }
        public string ignore_folder_on_update { get; set; }
        public string custom_message_before_start_game { get; set; }
        public string execute_extra_exe { get; set; }
        public string avaiable_languages { get; set; }
        public string available_languages { get; set; }
    }

    /// <summary>
    /// Fixed-width borderless modal dialog whose height is worked out from its content in the
    /// constructor. SelectedPath is non-null only after the install button accepted a non-empty
    /// path.
    /// </summary>
    public class GameInstallPathForm : Form
    {
        private const int Radius = 12;
        private const int PaddingVal = 24;
        private const int ButtonHeight = 38;
        private const int ButtonSpacing = 12;
        private const int MaxWidth = 520;

        /// <summary>
        /// Read when Browse or Install is clicked; it starts with the suggested path.
        /// </summary>
        private readonly TextBox _txtPath;
        public string SelectedPath { get; private set; }

        /// <summary>
        /// Private, so callers go through ShowChoosePath. Controls are stacked top to bottom with
        /// the running y offset, and the window height is taken from the final offset.
        /// </summary>
        private GameInstallPathForm(string gameName, string suggestedPath)
        {
            FormBorderStyle = FormBorderStyle.None;
            BackColor = Color.FromArgb(45, 45, 50);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            Icon = Resources.logo_ixdedex1;
            MinimizeBox = false;
            MaximizeBox = false;
            DoubleBuffered = true;
            Font = new Font("Segoe UI", 9.75f);
            Padding = new Padding(PaddingVal);
            Text = Lang.Get("GameInstall_Title");

            int y = PaddingVal;
            var lblTitle = new Label
            {
                Text = Lang.Get("GameInstall_Title"),
                Font = new Font("Segoe UI", 14f, FontStyle.Bold),
                ForeColor = Color.White,
                AutoSize = true,
                Location = new Point(PaddingVal, y)
            };
            Controls.Add(lblTitle);
            y += lblTitle.PreferredHeight + 14;
            // A null or empty game name is replaced by the localized generic game wording before
            // it is put into the description.
            string desc = Lang.Get("GameInstall_Description", string.IsNullOrEmpty(gameName) ? Lang.Get("Game_ThisGame") : gameName);
            var lblDesc = new Label
            {
                Text = desc,
                Font = new Font("Segoe UI", 9.75f),
                ForeColor = Color.FromArgb(220, 220, 220),
                AutoSize = false,
                Location = new Point(PaddingVal, y),
                Size = new Size(MaxWidth - 2 * PaddingVal, 40),
                MaximumSize = new Size(MaxWidth - 2 * PaddingVal, 0),
                BackColor = Color.Transparent,
                AutoEllipsis = true
            };
            using (var g = CreateGraphics())
            {
                // Measuring against the fixed label width (MaxWidth minus PaddingVal on both sides)
                // with word breaking gives the wrapped height.
                var sz = TextRenderer.MeasureText(g, desc, lblDesc.Font, new Size(lblDesc.Width, int.MaxValue), TextFormatFlags.WordBreak);
                // Capped at 80 pixels; longer descriptions are cut off, and AutoEllipsis marks the
                // cut with an ellipsis.
                lblDesc.Height = Math.Min(sz.Height + 4, 80);
            }
            Controls.Add(lblDesc);
            y += lblDesc.Height + 20;

            var lblPath = new Label
            {
                Text = Lang.Get("Install_InstallTo"),
                Font = new Font("Segoe UI", 9.75f),
                ForeColor = Color.White,
                AutoSize = true,
                Location = new Point(PaddingVal, y)
            };
            Controls.Add(lblPath);
            y += lblPath.PreferredHeight + 6;
            _txtPath = new TextBox
            {
                Text = suggestedPath ?? "",
                BackColor = Color.FromArgb(35, 35, 38),
                ForeColor = Color.White,
                BorderStyle = BorderStyle.FixedSingle,
                Font = new Font("Segoe UI", 9.75f),
                Location = new Point(PaddingVal, y),
                Size = new Size(364, 28),
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
            };
            var btnBrowse = new Button
            {
                Text = Lang.Get("Install_Browse"),
                FlatStyle = FlatStyle.Flat,
                FlatAppearance = { BorderSize = 0 },
                BackColor = Color.FromArgb(70, 70, 74),
                ForeColor = Color.White,
                Size = new Size(92, 28),
                Location = new Point(404, y),
                Anchor = AnchorStyles.Top | AnchorStyles.Right,
                Cursor = Cursors.Hand,
                Font = new Font("Segoe UI", 9f)
            };
            btnBrowse.Click += BtnBrowse_Click;
            // The gap below the path row equals the padding, so the buttons sit one padding below
            // the text box.
            y += _txtPath.Height + PaddingVal;

            int buttonsY = y;
            // The buttons' row plus their height plus bottom padding gives the total height; with
            // no border the client area and the outer size are the same, so both get this value.
            int minH = buttonsY + ButtonHeight + PaddingVal;
            ClientSize = new Size(MaxWidth, minH);
            Size = new Size(MaxWidth, minH);

            var btnCancel = new Button
            {
                Text = Lang.Get("Install_ButtonCancel"),
                Size = new Size(120, ButtonHeight),
                Location = new Point(MaxWidth - PaddingVal - 120 - ButtonSpacing - 120, buttonsY),
                Anchor = AnchorStyles.Bottom | AnchorStyles.Right,
                FlatStyle = FlatStyle.Flat,
                FlatAppearance = { BorderSize = 0 },
                Font = new Font("Segoe UI", 9.75f),
                ForeColor = Color.White,
                Cursor = Cursors.Hand,
                BackColor = Color.FromArgb(70, 70, 74),
                DialogResult = DialogResult.Cancel
            };
            btnCancel.Click += (s, ev) =>
            {
                // Clearing the path on cancel means the form reports null whichever way it is
                // closed.
                SelectedPath = null;
                Close();
            };
            var btnInstall = new Button
            {
                Text = Lang.Get("Install_ButtonInstall"),
                Size = new Size(120, ButtonHeight),
                Location = new Point(MaxWidth - PaddingVal - 120, buttonsY),
                Anchor = AnchorStyles.Bottom | AnchorStyles.Right,
                FlatStyle = FlatStyle.Flat,
                FlatAppearance = { BorderSize = 0 },
                Font = new Font("Segoe UI", 9.75f, FontStyle.Bold),
                ForeColor = Color.White,
                Cursor = Cursors.Hand,
                BackColor = Color.FromArgb(90, 190, 120)
            };
            btnInstall.Click += BtnInstall_Click;
            // The anchored path row is added once the window has its final size, so the anchors
            // keep it where it was placed.
            Controls.Add(_txtPath);
            Controls.Add(btnBrowse);
            Controls.Add(btnCancel);
            Controls.Add(btnInstall);
            // Escape triggers Cancel and Enter triggers Install, including its empty-path check.
            CancelButton = btnCancel;
            AcceptButton = btnInstall;
            ApplyRoundedRegion();
            // The region depends on Width and Height, so it is rebuilt whenever the size changes.
            Resize += (s, ev) =>
            {
                ApplyRoundedRegion();
            };
        }

        private void BtnBrowse_Click(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                dialog.Description = Lang.Get("Msg_SelectFolder");
                // Opens the folder picker at the current text; if the user cancels, the text box
                // keeps its value.
                dialog.SelectedPath = _txtPath.Text.Trim();
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    _txtPath.Text = dialog.SelectedPath;
                }
            }
        }

        private void BtnInstall_Click(object sender, EventArgs e)
        {
            string path = _txtPath.Text.Trim();
            // Only emptiness after trimming is checked; the form stays open after the warning so
            // the user can correct the path.
            if (string.IsNullOrEmpty(path))
            {
                MessageBox.Show(this, Lang.Get("Msg_SelectFolder"), Lang.Get("Title_Error"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            SelectedPath = path;
            // Setting DialogResult to OK is what makes ShowChoosePath return SelectedPath.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void ApplyRoundedRegion()
        {
            // A zero or negative size would give arcs with no valid box, so nothing is built until
            // the form has a size.
            if (Width <= 0 || Height <= 0) return;
            using (var path = new GraphicsPath())
            {
                // Each corner arc has a diameter of twice Radius.
                int d = Radius * 2;
                // Corners are added clockwise from the top-left, each a quarter arc in a 24 by 24
                // box at a corner of the form; CloseFigure joins the arcs with straight edges so
                // the outline becomes the rounded window shape.
                path.AddArc(0, 0, d, d, 180, 90);
                path.AddArc(Width - d, 0, d, d, 270, 90);
                path.AddArc(Width - d, Height - d, d, d, 0, 90);
                path.AddArc(0, Height - d, d, d, 90, 90);
                path.CloseFigure();
                Region = new Region(path);
            }
        }

        /// <summary>Exibe o diálogo "Onde instalar o jogo?" centralizado no form_home e retorna o caminho escolhido ou null se cancelado.</summary>
        public static string ShowChoosePath(Form owner, string gameName, string suggestedPath)
        {
            // A null or empty suggestion falls back to a folder named Game under the launcher's
            // base path.
            string suggested = suggestedPath;
            if (string.IsNullOrEmpty(suggested))
            {
                suggested = Path.Combine(LauncherConfig.GetLauncherBasePath(), "Game");
            }
            using (var form = new GameInstallPathForm(gameName, suggested))
            {
                // Any result other than OK, including closing the window another way, gives null.
                return form.ShowDialog(owner) == DialogResult.OK ? form.SelectedPath : null;
            }
        }
    }

    /// <summary>
    /// Panel that paints its own track and a horizontal gradient fill in proportion to Value within
    /// Minimum to Maximum.
    /// </summary>
    public class GradientProgressBar : Panel
    {
        private int _value;
        private int _minimum;
        private int _maximum = 100;

        public int Value
        {
            get { return _value; }
            // Clamped into the current range before storing, so Value never lies outside Minimum
            // and Maximum at the time it is set.
            set { _value = Math.Max(_minimum, Math.Min(_maximum, value)); Invalidate(); }
        }

        public int Minimum
        {
            get { return _minimum; }
            // Raising Minimum pulls Value up with it; Maximum is not adjusted, so a Minimum above
            // Maximum leaves an empty range.
            set { _minimum = value; _value = Math.Max(_value, _minimum); Invalidate(); }
        }

        public int Maximum
        {
            get { return _maximum; }
            set { _maximum = value; _value = Math.Min(_value, _maximum); Invalidate(); }
        }

        public GradientProgressBar()
        {
            DoubleBuffered = true;
            // Full user painting with redraw on resize, so the fill width is recomputed for the
            // new size.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint, true);
            BackColor = Color.FromArgb(100, 120, 140);
            Height = 14;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            int w = Width;
            int h = Height;
            if (w <= 0 || h <= 0) return;
            // The whole track is filled first, so an empty or invalid range still shows the
            // background.
            using (SolidBrush bgBrush = new SolidBrush(Color.FromArgb(90, 110, 130)))
                g.FillRectangle(bgBrush, 0, 0, w, h);
            int range = _maximum - _minimum;
            // A zero or negative range would divide by zero or invert the bar, so only the track
            // is drawn.
            if (range <= 0) return;
            // Share of the range times the width, rounded; for example Minimum 0, Maximum 100,
            // Value 37 on a 200-pixel bar gives 0.37 * 200 = 74 pixels.
            int fillW = (int)Math.Round((double)(_value - _minimum) / range * w);
            if (fillW <= 0) return;
            // The gradient is sized to the filled part only, so both end colors are always visible
            // however short the bar is.
            using (LinearGradientBrush gradient = new LinearGradientBrush(new Rectangle(0, 0, fillW, h),
                Color.FromArgb(100, 80, 180), Color.FromArgb(0, 200, 180), 0f))
                g.FillRectangle(gradient, 0, 0, fillW, h);
        }
    }

    /// <summary>Panel with diagonal (or other) gradient background (e.g. form_home body).</summary>
    public class GradientPanel : Panel
    {
        /// <summary>Linear gradient start/end orientation (e.g. diagonal).</summary>
        public LinearGradientMode GradientMode { get; set; }

        /// <summary>First gradient color (top-left in diagonal).</summary>
        public Color GradientStart { get; set; } = Color.FromArgb(18, 18, 20);

        /// <summary>Last gradient color (bottom-right in diagonal).</summary>
        public Color GradientEnd { get; set; } = Color.FromArgb(13, 17, 23);

        public GradientPanel()
        {
            // Double buffering plus ResizeRedraw repaints the whole gradient on every resize
            // instead of only the newly exposed strip.
            DoubleBuffered = true;
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// The gradient is drawn as the background, so child controls and their own painting sit on
        /// top of it.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            var rect = ClientRectangle;
            // LinearGradientBrush cannot be built from an empty rectangle, so painting is skipped
            // while the panel has no size.
            if (rect.Width <= 0 || rect.Height <= 0) return;
            using (var brush = new LinearGradientBrush(rect, GradientStart, GradientEnd, GradientMode))
                g.FillRectangle(brush, rect);
        }
    }

    /// <summary>
    /// Shared palette read by the menu renderer and color table; the fields are static readonly, so
    /// the values are fixed after the type is initialized.
    /// </summary>
    internal static class LauncherTheme
    {
        public static readonly Color BackgroundMain = Color.FromArgb(18, 18, 18);
        public static readonly Color HeaderGradientLeft = Color.FromArgb(15, 18, 28);
        public static readonly Color HeaderGradientRight = Color.FromArgb(18, 18, 18);
        public static readonly Color SurfaceElevated = Color.FromArgb(31, 41, 55);
        public static readonly Color SurfaceCard = Color.FromArgb(30, 42, 58);
        public static readonly Color ButtonSecondary = Color.FromArgb(55, 65, 81);
        public static readonly Color ButtonSecondaryHover = Color.FromArgb(75, 85, 99);
        public static readonly Color AccentBlue = Color.FromArgb(37, 99, 235);
        public static readonly Color AccentBlueBright = Color.FromArgb(59, 130, 246);
        public static readonly Color HeaderAccentLineTop = Color.FromArgb(120, 180, 224);
        public static readonly Color HeaderAccentLineBottom = Color.FromArgb(79, 140, 184);
        public static readonly Color TextPrimary = Color.FromArgb(255, 255, 255);
        public static readonly Color TextSecondary = Color.FromArgb(156, 163, 175);
    }
}
