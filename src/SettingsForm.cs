/*
 * Edits one install folder per game. Each game with a non-blank base_folder id gets a row
 * prefilled from LauncherConfig, or from the launcher base path plus a sanitized name. Each Browse
 * button finds its own box through Tag, and Save merges the rows into the stored path map.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using GalriVan.Properties;

namespace GalriVan
{
    /// <summary>Configurações: editar a pasta de cada jogo (dinâmico).</summary>
    public sealed class SettingsForm : Form
    {
        private readonly List<GameJson> _games;
        private Button _btnSave = null!;
        private Button _btnClose = null!;
        /// <summary>
        /// Pairs each row's game id with its text box. BtnSave_Click reads these pairs.
        /// </summary>
        private readonly List<Tuple<string, TextBox>> _gamePaths = new List<Tuple<string, TextBox>>();

        public SettingsForm(List<GameJson> games)
        {
            _games = games ?? new List<GameJson>();
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Text = Lang.Get("Settings_Title");
            BackColor = Color.FromArgb(24, 24, 26);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Size = new Size(620, 420);
            StartPosition = FormStartPosition.CenterParent;
            Font = new Font("Segoe UI", 9);
            Icon = Resources.logo_ixdedex1;
            MinimizeBox = false;
            MaximizeBox = false;

            var container = new Panel { Dock = DockStyle.Fill, AutoScroll = true, Padding = new Padding(20) };

            int y = 20;
            var gamePathsDict = LauncherConfig.GetAllGamePaths();
            string defaultBase = LauncherConfig.GetLauncherBasePath();
            foreach (var game in _games)
            {
                string gameId = GetGameIdFromGame(game);
                if (string.IsNullOrEmpty(gameId)) continue;
                string path = gamePathsDict.TryGetValue(gameId, out var p) ? p : "";
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(defaultBase, SanitizeFolderName(game?.game_name ?? gameId));

                var lblGame = new Label { Text = (game?.game_name ?? gameId) + ":", AutoSize = true, Location = new Point(20, y) };
                container.Controls.Add(lblGame);
                var txtPath = new TextBox { Text = path, BackColor = Color.FromArgb(45, 45, 48), ForeColor = Color.White, BorderStyle = BorderStyle.FixedSingle, Size = new Size(380, 24), Location = new Point(20, y + 22) };
                container.Controls.Add(txtPath);
                var btnBrowse = new Button
                {
                    Text = Lang.Get("Settings_Browse"), FlatStyle = FlatStyle.Flat, BackColor = Color.FromArgb(60, 60, 64), ForeColor = Color.White,
                    Size = new Size(80, 26), Location = new Point(410, y + 20), Tag = txtPath
                };
                btnBrowse.Click += BtnBrowse_Click;
                container.Controls.Add(btnBrowse);
                _gamePaths.Add(Tuple.Create(gameId, txtPath));
                y += 56;
            }

            _btnSave = new Button
            {
                Text = Lang.Get("Settings_Save"), BackColor = Color.FromArgb(90, 190, 120), FlatStyle = FlatStyle.Flat, ForeColor = Color.White,
                Size = new Size(100, 36), Location = new Point(20, y + 10)
            };
            _btnSave.Click += BtnSave_Click;
            container.Controls.Add(_btnSave);
            _btnClose = new Button
            {
                Text = Lang.Get("Settings_Close"), BackColor = Color.FromArgb(60, 60, 64), FlatStyle = FlatStyle.Flat, ForeColor = Color.White,
                Size = new Size(100, 36), Location = new Point(130, y + 10)
            };
            _btnClose.Click += (_, _) => Close();
            container.Controls.Add(_btnClose);

            Controls.Add(container);
        }

        internal static string GetGameIdFromGame(GameJson? game)
        {
            // Trims spaces first, then slashes, then backslashes, so " /MyGame\\ " becomes
            // "MyGame". A null game gives an empty id, and that row is skipped.
            return (game?.base_folder ?? "").Trim().Trim('/').Trim('\\');
        }

        internal static string SanitizeFolderName(string name)
        {
            // Blank names become "Game". Otherwise each invalid file-name character turns into
            // '_', so "A:B?" becomes "A_B_".
            if (string.IsNullOrWhiteSpace(name)) return "Game";
            char[] invalid = Path.GetInvalidFileNameChars();
            var sb = new StringBuilder(name.Length);
            foreach (char c in name)
                sb.Append(Array.IndexOf(invalid, c) >= 0 ? '_' : c);
            return sb.ToString().Trim();
        }

        private void BtnBrowse_Click(object? sender, EventArgs e)
        {
            var btn = sender as Button;
            var txt = btn?.Tag as TextBox;
            if (txt == null) return;
            using (var dlg = new FolderBrowserDialog { Description = Lang.Get("Msg_SelectFolder"), SelectedPath = txt.Text.Trim() })
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                    txt.Text = dlg.SelectedPath;
            }
        }

        private void BtnSave_Click(object? sender, EventArgs e)
        {
            // Starts from the stored map, so games without a row keep their paths. A blank box
            // removes that game's entry, and with duplicate ids the later row wins.
            var dict = LauncherConfig.GetAllGamePaths();
            foreach (var pair in _gamePaths)
            {
                string value = pair.Item2.Text.Trim();
                if (string.IsNullOrEmpty(value))
                    dict.Remove(pair.Item1);
                else
                    dict[pair.Item1] = value;
            }
            LauncherConfig.SetAllGamePaths(dict);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
