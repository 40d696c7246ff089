/*
 * Builds the launcher's main window. On load it fetches a JSON games list and shows one row per
 * game. Each row's button installs the game, or starts it when the executable exists in the folder
 * stored for that game. Stored folders are LauncherConfig's game paths, read afresh whenever rows
 * are built, so Settings, installs and a missing executable all end by calling BuildGameRows to
 * redraw. Installs fetch a files.xml list and then each listed file on the thread pool, sending
 * status and progress back to the UI thread through Invoke. The status label remembers its key so
 * that a language switch can translate it again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using System.Xml.Linq;
using GalriVan.Properties;

namespace GalriVan
{
    /// <summary>
    /// Launcher window (form_home): a header with the logo, language and settings buttons, a body
    /// with one row per game of the games list, and a footer with the status and the download bar.
    /// </summary>
    public sealed class Form1 : Form
    {
        /// <summary>
        /// Games from the last successful download; the list is replaced as a whole and keeps its
        /// old contents when a download fails, and every row is built from it.
        /// </summary>
        private readonly List<GameJson> _games = new List<GameJson>();
        /// <summary>
        /// These control fields are assigned in InitializeComponent, which the constructor runs
        /// before anything reads them.
        /// </summary>
        private Label _lblHeader = null!;
        private Button _btnLanguage = null!;
        private Button _btnSettings = null!;
        private GradientPanel _pnlBody = null!;
        private Label _lblStatus = null!;
        private GradientProgressBar _progressBar = null!;
        /// <summary>Key and trailing text of the status label, kept so ApplyLang can set it again.</summary>
        private string _statusKey = "Loading_Data";
        private string _statusSuffix = "";

        /// <summary>
        /// ApplyLang must come after InitializeComponent because it writes into the controls;
        /// _games is still empty then, so it only sets texts and the Loading_Data status.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            ApplyLang();
            // The list is downloaded once the window loads; Loading_Data shows meanwhile.
            Load += async (_, _) => await LoadGamesAsync();
        }

        /// <summary>
        /// Creates the header, body and footer with empty texts, which ApplyLang fills in later.
        /// The button panel flows right to left, so Settings, added first, ends up rightmost. Each
        /// language menu item carries its language code in Tag for LanguageItem_Click.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            BackColor = LauncherTheme.BackgroundMain;
            ForeColor = LauncherTheme.TextPrimary;
            Size = new Size(900, 600);
            MinimumSize = new Size(640, 420);
            StartPosition = FormStartPosition.CenterScreen;
            Icon = Resources.logo_ixdedex1;
            Font = new Font("Segoe UI", 9);
            DoubleBuffered = true;

            var pnlHeader = new GradientPanel
            {
                Dock = DockStyle.Top,
                Height = 72,
                GradientMode = LinearGradientMode.Horizontal,
                GradientStart = LauncherTheme.HeaderGradientLeft,
                GradientEnd = LauncherTheme.HeaderGradientRight
            };
            pnlHeader.Controls.Add(new PictureBox { Image = Resources.logo_ixdedex, SizeMode = PictureBoxSizeMode.Zoom, Size = new Size(56, 56), Location = new Point(12, 8), BackColor = Color.Transparent });
            _lblHeader = new Label { Font = new Font("Segoe UI", 14, FontStyle.Bold), BackColor = Color.Transparent, AutoSize = true, Location = new Point(80, 22) };
            pnlHeader.Controls.Add(_lblHeader);
            var pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Right, Width = 340, FlowDirection = FlowDirection.RightToLeft, BackColor = Color.Transparent, Padding = new Padding(0, 18, 8, 0) };
            _btnSettings = CreateHeaderButton();
            _btnSettings.Click += BtnSettings_Click;
            _btnLanguage = CreateHeaderButton();
            _btnLanguage.Click += (_, _) => _btnLanguage.ContextMenuStrip.Show(_btnLanguage, new Point(0, _btnLanguage.Height));
            pnlButtons.Controls.Add(_btnSettings);
            pnlButtons.Controls.Add(_btnLanguage);
            pnlHeader.Controls.Add(pnlButtons);

            _btnLanguage.ContextMenuStrip = new ContextMenuStrip { Renderer = new DarkRoundedMenuRenderer() };
            foreach (var language in Lang.SupportedLanguages)
            {
                var item = new ToolStripMenuItem(language.Item3 + "  " + language.Item2) { Tag = language.Item1 };
                item.Click += LanguageItem_Click;
                _btnLanguage.ContextMenuStrip.Items.Add(item);
            }

            _pnlBody = new GradientPanel { Dock = DockStyle.Fill, GradientMode = LinearGradientMode.ForwardDiagonal, AutoScroll = true };

            var pnlFooter = new Panel { Dock = DockStyle.Bottom, Height = 56, BackColor = LauncherTheme.SurfaceElevated, Padding = new Padding(16, 6, 16, 10) };
            _lblStatus = new Label { Dock = DockStyle.Fill, ForeColor = LauncherTheme.TextSecondary, TextAlign = ContentAlignment.MiddleLeft };
            _progressBar = new GradientProgressBar { Dock = DockStyle.Bottom };
            pnlFooter.Controls.Add(_lblStatus);
            pnlFooter.Controls.Add(_progressBar);

            // Docking runs from the last added control, so the body fills what header and footer leave.
            Controls.Add(_pnlBody);
            Controls.Add(pnlFooter);
            Controls.Add(pnlHeader);
            ResumeLayout(false);
        }

        /// <summary>
        /// Shared look of the two header buttons; AutoSize lets the width follow the translated
        /// text.
        /// </summary>
        private static Button CreateHeaderButton()
        {
            var button = new Button
            {
                FlatStyle = FlatStyle.Flat,
                BackColor = LauncherTheme.ButtonSecondary,
                ForeColor = LauncherTheme.TextPrimary,
                AutoSize = true,
                Height = 32,
                Cursor = Cursors.Hand
            };
            button.FlatAppearance.BorderSize = 0;
            button.FlatAppearance.MouseOverBackColor = LauncherTheme.ButtonSecondaryHover;
            return button;
        }

        /// <summary>Sets every text of the window in the current language, as InstallerForm.ApplyLang does.</summary>
        private void ApplyLang()
        {
            Text = Lang.Get("Form_Title");
            _lblHeader.Text = Lang.Get("Header_Home");
            _btnSettings.Text = Lang.Get("Settings_Title");
            // The language button shows Item3 and Item2 of the entry matching the current code; if
            // no entry matches, the button keeps its previous text.
            foreach (var language in Lang.SupportedLanguages)
            {
                if (language.Item1.Equals(Lang.CurrentLanguage, StringComparison.OrdinalIgnoreCase))
                    _btnLanguage.Text = language.Item3 + " " + language.Item2;
            }
            // Shows the remembered status key again in the new language, keeping its suffix, such
            // as a file name.
            SetStatus(_statusKey, _statusSuffix);
            // Rows are rebuilt so their Install and Play texts follow the language.
            BuildGameRows();
        }

        /// <summary>
        /// Stores key and suffix before showing them, so a later ApplyLang shows the same status
        /// translated. Example: key Progress_Downloading with suffix " data/world.txt" shows the
        /// translated text followed by " data/world.txt".
        /// </summary>
        private void SetStatus(string key, string suffix = "")
        {
            _statusKey = key;
            _statusSuffix = suffix;
            _lblStatus.Text = Lang.Get(key) + suffix;
        }

        private async Task LoadGamesAsync()
        {
            SetStatus("Loading_Data");
            string url = LauncherConfig.GetGamesUrl();
            try
            {
                // The download and parse run on the thread pool; the await resumes on the UI
                // thread, so _games and the rows are changed there.
                List<GameJson> games = await Task.Run(() => DownloadGames(url));
                _games.Clear();
                _games.AddRange(games);
                BuildGameRows();
                SetStatus(_games.Count == 0 ? "Status_NoGames" : "Status_ChooseGame");
            }
            catch (Exception ex)
            {
                // On failure _games keeps its previous games and the rows are not rebuilt.
                SetStatus("Status_ErrorLoad");
                MessageBox.Show(this, Lang.Get("Msg_ErrorDownloadGames", ex.Message), Lang.Get("Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>The games list is a JSON array of objects whose keys are GameJson's property names.</summary>
        private static List<GameJson> DownloadGames(string url)
        {
            // A JSON null body deserializes to null, which becomes an empty list; download and
            // parse errors propagate to LoadGamesAsync's handler.
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
                return new JavaScriptSerializer().Deserialize<List<GameJson>>(client.DownloadString(url)) ?? new List<GameJson>();
        }

        /// <summary>
        /// Rebuilds every row from scratch from _games and from the paths read now from
        /// LauncherConfig, so this is how the view catches up with installs, settings and language
        /// changes. Rows are 56 px high and placed 68 px apart from y 20, so the third row starts
        /// at 20 + 2 * 68 = 156. Each row is the body's client width minus 20 px on each side, and
        /// its anchors keep it stretched on resize.
        /// </summary>
        private void BuildGameRows()
        {
            _pnlBody.SuspendLayout();
            _pnlBody.Controls.Clear();
            var paths = LauncherConfig.GetAllGamePaths();
            int y = 20;
            foreach (var game in _games)
            {
                var row = new Panel
                {
                    BackColor = LauncherTheme.SurfaceCard,
                    Location = new Point(20, y),
                    Size = new Size(_pnlBody.ClientSize.Width - 40, 56),
                    Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
                };
                row.Controls.Add(new Label { Text = game.game_name, Font = new Font("Segoe UI", 11, FontStyle.Bold), AutoSize = true, Location = new Point(16, 17) });
                bool installed = IsInstalled(game, paths);
                // The button is 120 px wide and placed at row.Width - 136, leaving a 16 px right
                // margin; Tag carries the GameJson to the click handler.
                var btnAction = new Button
                {
                    Text = Lang.Get(installed ? "Button_Play" : "Button_Install"),
                    FlatStyle = FlatStyle.Flat,
                    BackColor = LauncherTheme.AccentBlue,
                    ForeColor = LauncherTheme.TextPrimary,
                    Size = new Size(120, 36),
                    Location = new Point(row.Width - 136, 10),
                    Anchor = AnchorStyles.Top | AnchorStyles.Right,
                    Cursor = Cursors.Hand,
                    Tag = game
                };
                btnAction.FlatAppearance.BorderSize = 0;
                btnAction.FlatAppearance.MouseOverBackColor = LauncherTheme.AccentBlueBright;
                // The handler is chosen once per build, so a row only changes from Install to Play
                // through another BuildGameRows.
                if (installed) btnAction.Click += BtnPlay_Click;
                else btnAction.Click += BtnInstall_Click;
                row.Controls.Add(btnAction);
                _pnlBody.Controls.Add(row);
                y += 68;
            }
            _pnlBody.ResumeLayout();
        }

        /// <summary>The game's stored folder, or null while none is stored.</summary>
        private static string GetStoredFolder(GameJson game, Dictionary<string, string> paths)
        {
            // Looks the game up by the id SettingsForm derives from it; an empty stored value
            // counts as no folder.
            return paths.TryGetValue(SettingsForm.GetGameIdFromGame(game), out var folder) && !string.IsNullOrEmpty(folder) ? folder : null;
        }

        private static bool IsInstalled(GameJson game, Dictionary<string, string> paths)
        {
            string folder = GetStoredFolder(game, paths);
            // Installed needs a stored folder, an executable name and that file on disk; a game
            // whose stored folder lost its executable shows Install again.
            return folder != null && !string.IsNullOrEmpty(game.executable) && File.Exists(Path.Combine(folder, game.executable));
        }

        /// <summary>
        /// Suggests the stored folder, or else a folder under the launcher base path named after
        /// the sanitised game_name (or the id when game_name is null). A null result means the
        /// dialog was cancelled, and nothing is stored. Otherwise the folder is stored before any
        /// download starts. Disabling the button blocks a second click during the install, and the
        /// rows rebuilt afterwards replace it.
        /// </summary>
        private async void BtnInstall_Click(object? sender, EventArgs e)
        {
            var button = (Button)sender;
            var game = (GameJson)button.Tag;
            string gameId = SettingsForm.GetGameIdFromGame(game);
            var paths = LauncherConfig.GetAllGamePaths();
            string suggested = GetStoredFolder(game, paths)
                ?? Path.Combine(LauncherConfig.GetLauncherBasePath(), SettingsForm.SanitizeFolderName(game.game_name ?? gameId));
            string folder = GameInstallPathForm.ShowChoosePath(this, game.game_name, suggested);
            if (folder == null) return;
            paths[gameId] = folder;
            LauncherConfig.SetAllGamePaths(paths);
            button.Enabled = false;
            await InstallGameAsync(game, folder);
            BuildGameRows();
        }

        /// <summary>
        /// Downloads files.xml from the game's base_url, then each file it lists, into the folder,
        /// off the UI thread as InstallerForm does its copy. The bar moves one step a file.
        /// </summary>
        private async Task InstallGameAsync(GameJson game, string folder)
        {
            string baseUrl = (game.base_url ?? "").TrimEnd('/') + "/";
            SetStatus("Progress_DownloadingList");
            List<string> files;
            try
            {
                files = await Task.Run(() => DownloadFileList(baseUrl));
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, Lang.Get("Msg_ErrorDownloadXml", ex.Message), Lang.Get("Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Without the list nothing is downloaded and no folder is created; the caller
                // still rebuilds the rows.
                return;
            }
            // One bar step per listed file, so Value equals Maximum after the last file; an empty
            // list gives Maximum 0.
            _progressBar.Maximum = files.Count;
            _progressBar.Value = 0;
            try
            {
                await Task.Run(() => DownloadFiles(baseUrl, folder, files));
                SetStatus("Progress_Complete");
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, Lang.Get("Msg_Error", ex.Message), Lang.Get("Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>files.xml: &lt;files&gt;&lt;file&gt;relative/path&lt;/file&gt;...&lt;/files&gt;, paths relative to base_url.</summary>
        private static List<string> DownloadFileList(string baseUrl)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                // Takes the trimmed text of each direct file child of the root and skips blank
                // entries; a missing list or malformed XML throws into InstallGameAsync's handler.
                return XDocument.Parse(client.DownloadString(baseUrl + "files.xml")).Root.Elements("file")
                    .Select(f => f.Value.Trim()).Where(f => f.Length > 0).ToList();
            }
        }

        /// <summary>Runs on the thread pool, so it reaches the controls only through Invoke.</summary>
        private void DownloadFiles(string baseUrl, string folder, List<string> files)
        {
            using (var client = new WebClient())
            {
                for (int i = 0; i < files.Count; i++)
                {
                    string file = files[i];
                    // Copied into a loop-local so each queued lambda captures its own count
                    // instead of the shared loop variable.
                    int done = i + 1;
                    // Invoke waits for the UI thread, so the status names the file before its
                    // download starts.
                    Invoke(new Action(() => SetStatus("Progress_Downloading", " " + file)));
                    // Sub-folders of the list are kept under the game's folder.
                    string target = Path.Combine(folder, file.Replace('/', Path.DirectorySeparatorChar));
                    // Creates any missing parent folders, the game folder itself included.
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    // The list path is appended to the URL as written; an error stops the loop and
                    // leaves the files already written in place.
                    client.DownloadFile(baseUrl + file, target);
                    Invoke(new Action(() => _progressBar.Value = done));
                }
            }
        }

        /// <summary>Starts the game's executable from its folder, with that folder as working directory.</summary>
        private void BtnPlay_Click(object? sender, EventArgs e)
        {
            var game = (GameJson)((Button)sender).Tag;
            // Paths are read again at click time, so a folder changed in Settings since the rows
            // were built is the one used.
            string folder = GetStoredFolder(game, LauncherConfig.GetAllGamePaths()) ?? "";
            string exePath = Path.Combine(folder, game.executable ?? "");
            // With no folder stored, the path falls back to the bare executable name and the check
            // fails.
            if (!File.Exists(exePath))
            {
                MessageBox.Show(this, Lang.Get("Msg_GameFileNotFound", exePath), Lang.Get("Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                // The rebuild turns this row back to Install, since IsInstalled now fails for it.
                BuildGameRows();
                return;
            }
            try
            {
                // With UseShellExecute false the file is started directly as a process, not opened
                // through the shell.
                Process.Start(new ProcessStartInfo { FileName = exePath, WorkingDirectory = folder, UseShellExecute = false });
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, Lang.Get("Msg_ErrorStartGame", ex.Message), Lang.Get("Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void LanguageItem_Click(object? sender, EventArgs e)
        {
            // Tag holds the language code set in InitializeComponent; the choice is saved to the
            // config under the launcher base path before the window is translated again.
            Lang.SetLanguage((string)((ToolStripItem)sender).Tag);
            Lang.SaveToConfig(LauncherConfig.GetLauncherBasePath());
            ApplyLang();
        }

        /// <summary>Save in the dialog stores the folders through LauncherConfig; the rows then follow them.</summary>
        private void BtnSettings_Click(object? sender, EventArgs e)
        {
            using (var dlg = new SettingsForm(_games))
            {
                // Any other result leaves the rows as they are.
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    BuildGameRows();
            }
        }
    }
}
