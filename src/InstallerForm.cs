/*
 * Runs a three-step installer window: step 1 collects a target folder and shortcut choices, step 2
 * shows progress while a background task installs, and step 3 offers to start the installed copy.
 * All three panels fill the form, and ShowStep(n) makes only panel n visible. BtnInstall_Click
 * disables the step-1 buttons, switches to step 2 and awaits DoInstall on a thread-pool thread.
 * DoInstall copies the running executable into the target folder, writes conf.ini beside it and
 * creates the chosen shortcuts, reading checkboxes and updating progress through Invoke. The
 * _installCancelled flag carries a step-2 cancel to the worker, and _targetDir carries the chosen
 * folder on to BtnFinish_Click.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using GalriVan.Properties;

namespace GalriVan
{
    /// <summary>
    /// Instalador estilo Steam: passo 1 (entrada), passo 2 (progresso), passo 3 (conclusão).
    /// </summary>
    public sealed class InstallerForm : Form
    {
        /// <summary>
        /// Preselected in the path box, and used again whenever that box is blank, in ApplyLang and
        /// in BtnFinish_Click.
        /// </summary>
        private const string DefaultInstallPath = @"C:\Games\Launcher Shard";
        /// <summary>
        /// DoInstall writes a file of this name into the target folder, and Program checks for a
        /// file of the same name next to the executable to decide whether to show this installer.
        /// </summary>
        private const string ConfigFileName = "conf.ini";
        /// <summary>
        /// Fixed figure shown as the required space in the disk label; nothing measures the real
        /// size of the files.
        /// </summary>
        private const int EstimatedSizeMb = 50;

        private Panel _pnlStep1 = null!;
        private Panel _pnlStep2 = null!;
        private Panel _pnlStep3 = null!;
        private TextBox _txtPath = null!;
        private CheckBox _chkDesktop = null!;
        private CheckBox _chkStartMenu = null!;
        private Label _lblDiskSpace = null!;
        private ProgressBar _progressBar = null!;
        private Label _lblProgressStatus = null!;
        private CheckBox _chkStartLauncher = null!;
        private Button _btnInstall = null!;
        private Button _btnCancel = null!;
        private Button _btnBrowse = null!;
        private Button _btnFinish = null!;
        /// <summary>
        /// Set by the step-2 Cancel button on the UI thread, then read by DoInstall on the worker
        /// thread and again after the await. It is cleared at the start of each install.
        /// </summary>
        private bool _installCancelled;
        /// <summary>
        /// Trimmed folder captured when Install is clicked. It stays null until then, so
        /// BtnFinish_Click falls back to the text box.
        /// </summary>
        private string? _targetDir;

        public InstallerForm()
        {
            InitializeComponent();
            // Runs after all three panels exist, so every null check inside it passes and it
            // rewrites texts already set during construction.
            ApplyLang();
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            Text = Lang.Get("InstallForm_Title");
            BackColor = Color.FromArgb(24, 24, 26);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = true;
            ControlBox = true;
            Size = new Size(560, 520);
            StartPosition = FormStartPosition.CenterScreen;
            Icon = Resources.logo_ixdedex1;
            Font = new Font("Segoe UI", 9);
            DoubleBuffered = true;

            _pnlStep1 = CreateStep1Panel();
            _pnlStep2 = CreateStep2Panel();
            _pnlStep3 = CreateStep3Panel();
            Controls.Add(_pnlStep1);
            Controls.Add(_pnlStep2);
            Controls.Add(_pnlStep3);
            ShowStep(1);
            ResumeLayout(false);
        }

        /// <summary>
        /// Assigns the path box, both shortcut checkboxes, the disk label and the Install, Cancel
        /// and Browse buttons to fields that later handlers read.
        /// </summary>
        private Panel CreateStep1Panel()
        {
            var pnl = new Panel { Dock = DockStyle.Fill, BackColor = Color.FromArgb(24, 24, 26) };
            var picLogo = new PictureBox
            {
                Image = Resources.logo_ixdedex_horizontal,
                SizeMode = PictureBoxSizeMode.Zoom,
                Size = new Size(380, 70),
                Location = new Point(90, 20)
            };
            pnl.Controls.Add(picLogo);
            var lblSub = new Label
            {
                Text = Lang.Get("Install_Subtitle"),
                Font = new Font("Segoe UI", 9),
                ForeColor = Color.FromArgb(180, 180, 180),
                AutoSize = true,
                Location = new Point(80, 96)
            };
            pnl.Controls.Add(lblSub);

            var lblFolder = new Label { Text = Lang.Get("Install_InstallTo"), AutoSize = true, Location = new Point(24, 160) };
            pnl.Controls.Add(lblFolder);
            _txtPath = new TextBox
            {
                BackColor = Color.FromArgb(45, 45, 48),
                ForeColor = Color.White,
                BorderStyle = BorderStyle.FixedSingle,
                Size = new Size(360, 24),
                Location = new Point(24, 182)
            };
            _txtPath.Text = DefaultInstallPath;
            // Recomputes the free-space text on every edit, so partly typed or invalid paths land
            // in the fallbacks of UpdateDiskSpaceLabel.
            _txtPath.TextChanged += (_, _) => UpdateDiskSpaceLabel();
            pnl.Controls.Add(_txtPath);
            _btnBrowse = new Button
            {
                Text = Lang.Get("Install_Browse"), FlatStyle = FlatStyle.Flat, BackColor = Color.FromArgb(50, 50, 52), ForeColor = Color.White,
                Size = new Size(100, 28), Location = new Point(394, 180)
            };
            _btnBrowse.Click += BtnBrowse_Click;
            pnl.Controls.Add(_btnBrowse);

            _chkDesktop = new CheckBox
            {
                Text = Lang.Get("Install_DesktopShortcut"),
                ForeColor = Color.White,
                AutoSize = true,
                Checked = true,
                Location = new Point(24, 222)
            };
            pnl.Controls.Add(_chkDesktop);
            _chkStartMenu = new CheckBox
            {
                Text = Lang.Get("Install_StartMenuShortcut"),
                ForeColor = Color.White,
                AutoSize = true,
                Checked = true,
                Location = new Point(24, 248)
            };
            pnl.Controls.Add(_chkStartMenu);

            _lblDiskSpace = new Label
            {
                ForeColor = Color.FromArgb(160, 160, 160),
                AutoSize = true,
                Location = new Point(24, 282)
            };
            // Called after _txtPath has its default text, so the label already shows the default
            // drive's figures when the panel first appears.
            UpdateDiskSpaceLabel();
            pnl.Controls.Add(_lblDiskSpace);

            var lblTerms = new Label
            {
                Text = Lang.Get("Install_Terms") + " ",
                ForeColor = Color.FromArgb(160, 160, 160),
                AutoSize = true,
                Location = new Point(24, 310)
            };
            pnl.Controls.Add(lblTerms);
            var linkTerms = new LinkLabel
            {
                Text = Lang.Get("Install_TermsLink"),
                LinkColor = Color.FromArgb(90, 190, 120),
                AutoSize = true,
                Location = new Point(24, 328)
            };
            // Marks the link as visited and passes the terms address to Process.Start.
            linkTerms.LinkClicked += (_, e) =>
            {
                e.Link.Visited = true;
                Process.Start("https://launcher-site.example/terms");
            };
            pnl.Controls.Add(linkTerms);

            _btnInstall = new Button
            {
                Text = Lang.Get("Install_ButtonInstall"),
                BackColor = Color.FromArgb(90, 190, 120),
                FlatStyle = FlatStyle.Flat,
                ForeColor = Color.White,
                Size = new Size(120, 40),
                Location = new Point(24, 368),
                Font = new Font("Segoe UI", 10, FontStyle.Bold)
            };
            _btnInstall.Click += BtnInstall_Click;
            pnl.Controls.Add(_btnInstall);
            _btnCancel = new Button
            {
                Text = Lang.Get("Install_ButtonCancel"), BackColor = Color.FromArgb(60, 60, 64), FlatStyle = FlatStyle.Flat, ForeColor = Color.White,
                Size = new Size(120, 40), Location = new Point(156, 368)
            };
            // On step 1, Cancel closes the form outright. The step-2 Cancel only raises a flag.
            _btnCancel.Click += (_, e) => Close();
            pnl.Controls.Add(_btnCancel);

            return pnl;
        }

        /// <summary>
        /// This panel's Cancel button is a local that is never disabled, and it only sets
        /// _installCancelled, so the running install stops only at the next point that checks the
        /// flag.
        /// </summary>
        private Panel CreateStep2Panel()
        {
            var pnl = new Panel { Dock = DockStyle.Fill, BackColor = Color.FromArgb(24, 24, 26) };
            var picLogo = new PictureBox
            {
                Image = Resources.logo_ixdedex_horizontal,
                SizeMode = PictureBoxSizeMode.Zoom,
                Size = new Size(380, 70),
                Location = new Point(90, 30)
            };
            pnl.Controls.Add(picLogo);
            var lblInstalling = new Label
            {
                Text = Lang.Get("Install_Installing"),
                Font = new Font("Segoe UI", 16, FontStyle.Bold), ForeColor = Color.White, AutoSize = true,
                Location = new Point(190, 108)
            };
            pnl.Controls.Add(lblInstalling);
            // Continuous style lets ReportProgress set Maximum and Value directly.
            _progressBar = new ProgressBar { Location = new Point(24, 180), Size = new Size(496, 28), Style = ProgressBarStyle.Continuous };
            pnl.Controls.Add(_progressBar);
            _lblProgressStatus = new Label { Text = Lang.Get("Install_CopyingFiles"), ForeColor = Color.FromArgb(200, 200, 200), AutoSize = true, Location = new Point(24, 220) };
            pnl.Controls.Add(_lblProgressStatus);
            var btnCancel = new Button
            {
                Text = Lang.Get("Install_ButtonCancel"), BackColor = Color.FromArgb(60, 60, 64), FlatStyle = FlatStyle.Flat, ForeColor = Color.White,
                Size = new Size(120, 40), Location = new Point(220, 270)
            };
            btnCancel.Click += (_, _) => { _installCancelled = true; };
            pnl.Controls.Add(btnCancel);
            return pnl;
        }

        /// <summary>
        /// Shown only after DoInstall returns without cancellation. Its checkbox and Finish button
        /// drive BtnFinish_Click.
        /// </summary>
        private Panel CreateStep3Panel()
        {
            var pnl = new Panel { Dock = DockStyle.Fill, BackColor = Color.FromArgb(24, 24, 26) };
            var lblCheck = new Label
            {
                Text = "✓",
                Font = new Font("Segoe UI", 48, FontStyle.Bold),
                ForeColor = Color.FromArgb(90, 190, 120),
                AutoSize = true,
                Location = new Point(228, 50)
            };
            pnl.Controls.Add(lblCheck);
            var lblComplete = new Label
            {
                Text = Lang.Get("Install_Complete"),
                Font = new Font("Segoe UI", 18, FontStyle.Bold), ForeColor = Color.White, AutoSize = true,
                Location = new Point(160, 140)
            };
            pnl.Controls.Add(lblComplete);
            var lblMsg = new Label { Text = Lang.Get("Install_SuccessMessage"), ForeColor = Color.FromArgb(200, 200, 200), AutoSize = true, Location = new Point(80, 180) };
            pnl.Controls.Add(lblMsg);
            _chkStartLauncher = new CheckBox
            {
                Text = Lang.Get("Install_StartLauncher"),
                ForeColor = Color.White,
                AutoSize = true,
                Checked = true,
                Location = new Point(24, 240)
            };
            pnl.Controls.Add(_chkStartLauncher);
            _btnFinish = new Button
            {
                Text = Lang.Get("Install_ButtonFinish"), BackColor = Color.FromArgb(90, 190, 120), FlatStyle = FlatStyle.Flat, ForeColor = Color.White,
                Size = new Size(160, 48), Location = new Point(200, 300),
                Font = new Font("Segoe UI", 11, FontStyle.Bold)
            };
            _btnFinish.Click += BtnFinish_Click;
            pnl.Controls.Add(_btnFinish);
            return pnl;
        }

        private void ApplyLang()
        {
            Text = Lang.Get("InstallForm_Title");
            // Restores the default folder if the box was emptied, so a refresh never leaves an
            // empty target.
            if (_txtPath != null && string.IsNullOrWhiteSpace(_txtPath.Text))
                _txtPath.Text = DefaultInstallPath;
            if (_btnBrowse != null)
                _btnBrowse.Text = Lang.Get("Install_Browse");
            if (_chkDesktop != null)
                _chkDesktop.Text = Lang.Get("Install_DesktopShortcut");
            if (_chkStartMenu != null)
                _chkStartMenu.Text = Lang.Get("Install_StartMenuShortcut");
            if (_lblDiskSpace != null)
                UpdateDiskSpaceLabel();
            if (_btnInstall != null)
                _btnInstall.Text = Lang.Get("Install_ButtonInstall");
            if (_lblProgressStatus != null)
                _lblProgressStatus.Text = Lang.Get("Install_CopyingFiles");
            if (_chkStartLauncher != null)
                _chkStartLauncher.Text = Lang.Get("Install_StartLauncher");
            if (_btnFinish != null)
                _btnFinish.Text = Lang.Get("Install_ButtonFinish");
        }

        /// <summary>
        /// Turns the typed path into its drive root and reports the required size against that
        /// drive's free space. For example, "C:\Games\Launcher Shard" gives root "C:\".
        /// </summary>
        private void UpdateDiskSpaceLabel()
        {
            if (_lblDiskSpace == null) return;
            // Falls back to the default folder when the box is empty or blank.
            string path = _txtPath?.Text?.Trim();
            if (string.IsNullOrEmpty(path)) path = DefaultInstallPath;
            try
            {
                // GetFullPath resolves a relative entry against the current directory. An invalid
                // path throws here, and the outer catch shows only the required size.
                string root = Path.GetPathRoot(Path.GetFullPath(path));
                if (!string.IsNullOrEmpty(root) && Directory.Exists(root))
                {
                    long freeMb = 0;
                    try
                    {
                        var drive = new DriveInfo(root);
                        // Integer division by 1,048,576 truncates, so 5,368,709,120 free bytes
                        // show as 5120 MB.
                        freeMb = drive.AvailableFreeSpace / (1024 * 1024);
                    }
                    catch { }
                    _lblDiskSpace.Text = Lang.Get("Install_RequiredAvailable", EstimatedSizeMb, freeMb);
                }
                else _lblDiskSpace.Text = Lang.Get("Install_Required", EstimatedSizeMb);
            }
            catch { _lblDiskSpace.Text = Lang.Get("Install_Required", EstimatedSizeMb); }
        }

        private void BtnBrowse_Click(object? sender, EventArgs e)
        {
            // The dialog opens at the current text. If the user cancels, the text is left
            // unchanged.
            using (var dlg = new FolderBrowserDialog { Description = Lang.Get("Msg_SelectFolder"), SelectedPath = _txtPath.Text.Trim() })
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                    _txtPath.Text = dlg.SelectedPath;
            }
            // Also runs after a cancelled dialog, where no TextChanged event fires.
            UpdateDiskSpaceLabel();
        }

        private void ShowStep(int step)
        {
            _pnlStep1.Visible = step == 1;
            _pnlStep2.Visible = step == 2;
            _pnlStep3.Visible = step == 3;
        }

        /// <summary>
        /// An async void handler: after the await, its code continues on the UI thread, and every
        /// exception from DoInstall is caught below so none escapes into the message loop.
        /// </summary>
        private async void BtnInstall_Click(object? sender, EventArgs e)
        {
            // Captured before the worker starts, so DoInstall and BtnFinish_Click both use this
            // exact trimmed value even if the box is edited later.
            _targetDir = _txtPath.Text.Trim();
            if (string.IsNullOrEmpty(_targetDir))
            {
                MessageBox.Show(Lang.Get("Msg_SelectFolder"), Lang.Get("Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Prevents a second install from starting while one runs. Each exit path below
            // re-enables both buttons.
            _btnInstall.Enabled = false;
            _btnCancel.Enabled = false;
            _installCancelled = false;
            ShowStep(2);

            // BaseDirectory ends with a separator, which is trimmed off. For example, "C:\App\"
            // becomes "C:\App", and Path.Combine with "GalriVan.exe" then gives "C:\App\GalriVan.exe".
            string baseDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string exeName = Path.GetFileName(Application.ExecutablePath);

            try
            {
                await Task.Run(() => DoInstall(baseDir, _targetDir, exeName));
                // Handles a cancel pressed after DoInstall had already passed its single flag
                // check. Work already done is left in place, and the form returns to step 1.
                if (_installCancelled)
                {
                    ShowStep(1);
                    _btnInstall.Enabled = true;
                    _btnCancel.Enabled = true;
                    return;
                }
                // The continuation normally resumes on the UI thread, so the direct branch is the
                // one that usually runs.
                if (InvokeRequired)
                    Invoke(new Action(() => ShowStep(3)));
                else
                    ShowStep(3);
            }
            catch (OperationCanceledException)
            {
                // Reached when DoInstall threw because the flag was already set right after the
                // folder was created.
                if (InvokeRequired)
                    Invoke(new Action(() => { ShowStep(1); _btnInstall.Enabled = true; _btnCancel.Enabled = true; }));
                else { ShowStep(1); _btnInstall.Enabled = true; _btnCancel.Enabled = true; }
            }
            catch (Exception ex)
            {
                // Any copy, write or folder failure ends up here, and its message is passed to the
                // localized error text.
                if (InvokeRequired)
                    Invoke(new Action(() =>
                    {
                        ShowStep(1);
                        _btnInstall.Enabled = true;
                        _btnCancel.Enabled = true;
                        MessageBox.Show(Lang.Get("Msg_InstallError", ex.Message), Lang.Get("Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }));
                else
                {
                    ShowStep(1);
                    _btnInstall.Enabled = true;
                    _btnCancel.Enabled = true;
                    MessageBox.Show(Lang.Get("Msg_InstallError", ex.Message), Lang.Get("Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Runs on a worker thread. It does the install in a fixed order, folder, executable,
        /// conf.ini, then shortcuts, so the folder exists before anything is written into it.
        /// </summary>
        private void DoInstall(string sourceDir, string targetDir, string exeName)
        {
            // CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(targetDir)) Directory.CreateDirectory(targetDir);
            // The only point inside the install that honours a cancel request.
            if (_installCancelled) throw new OperationCanceledException();
            string srcExe = Path.Combine(sourceDir, exeName);
            string dstExe = Path.Combine(targetDir, exeName);
            // Overwrite is on, so installing again into the same folder replaces the earlier
            // executable.
            File.Copy(srcExe, dstExe, true);
            // A single file is copied, so (1, 1) fills the bar and the label reads "… 1/1".
            ReportProgress(1, 1);

            string confPath = Path.Combine(targetDir, ConfigFileName);
            // With a null current language this writes "[General]\r\nLanguage=pt\r\n", which
            // Program later hands to Lang.LoadFromConfig.
            string lang = Lang.CurrentLanguage ?? "pt";
            File.WriteAllText(confPath, "[General]\r\nLanguage=" + lang + "\r\n", Encoding.UTF8);

            bool desktop = false, startMenu = false;
            // Checkboxes belong to the UI thread. Invoke blocks until the delegate has run, so
            // both flags are set before the tests below.
            if (InvokeRequired)
                Invoke(new Action(() => { desktop = _chkDesktop.Checked; startMenu = _chkStartMenu.Checked; }));
            else { desktop = _chkDesktop.Checked; startMenu = _chkStartMenu.Checked; }

            if (desktop)
            {
                // The shortcut name is fixed, and it goes into the current user's desktop folder.
                string link = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "GalriVan.lnk");
                CreateShortcut(link, dstExe);
            }
            if (startMenu)
            {
                // Uses the Programs subfolder of the user's Start Menu, creating it if it is
                // missing.
                string startMenuDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.StartMenu), "Programs");
                if (!Directory.Exists(startMenuDir)) Directory.CreateDirectory(startMenuDir);
                string link = Path.Combine(startMenuDir, "GalriVan.lnk");
                CreateShortcut(link, dstExe);
            }
        }

        /// <summary>
        /// Does nothing when called on the UI thread. From the worker it marshals the update
        /// through Invoke and ignores any error, for example when the form is already gone.
        /// </summary>
        private void ReportProgress(int current, int total)
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new Action(() =>
                    {
                        // Maximum is set before Value, so Value stays inside the bar's range.
                        if (_progressBar != null) { _progressBar.Maximum = total; _progressBar.Value = current; }
                        if (_lblProgressStatus != null) _lblProgressStatus.Text = Lang.Get("Install_CopyingFiles") + " " + current + "/" + total;
                    }));
                }
                catch { }
            }
        }

        /// <summary>
        /// Builds a .lnk file through a COM object created from the fixed CLSID and used as
        /// WshShell. Every failure is ignored, so the install still finishes without the shortcut.
        /// </summary>
        private static void CreateShortcut(string shortcutPath, string targetExePath)
        {
            try
            {
                Type shellType = Marshal.GetTypeFromCLSID(new Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8"));
                var shell = (IWshRuntimeLibrary.WshShell)Activator.CreateInstance(shellType);
                IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(shortcutPath);
                shortcut.TargetPath = targetExePath;
                // The shortcut starts the program in the folder that holds the executable.
                shortcut.WorkingDirectory = Path.GetDirectoryName(targetExePath);
                shortcut.Save();
            }
            catch { }
        }

        /// <summary>
        /// Runs the installed copy if asked, then ends the installer in every case.
        /// </summary>
        private void BtnFinish_Click(object? sender, EventArgs e)
        {
            // Tries the captured install folder first, then the text box, then the default path.
            string dir = _targetDir ?? _txtPath?.Text?.Trim();
            if (string.IsNullOrEmpty(dir)) dir = DefaultInstallPath;
            string exePath = Path.Combine(dir, Path.GetFileName(Application.ExecutablePath));
            // Launches only if the box is ticked and the copied executable exists in that folder.
            // A failed start is ignored.
            if (_chkStartLauncher.Checked && File.Exists(exePath))
            {
                try
                {
                    Process.Start(new ProcessStartInfo { FileName = exePath, WorkingDirectory = dir, UseShellExecute = true });
                }
                catch { }
            }
            Application.Exit();
        }
    }
}
