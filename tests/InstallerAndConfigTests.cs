/*
 * Tests the installer form and the conf.ini handling of LauncherConfig and Lang against the real
 * conf.ini under the launcher base path. The installer test drives the form on the shared UI
 * thread and checks the copied file and the written config. The config tests write conf.ini lines
 * directly and check which lines reading and saving keep.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace GalriVan.Tests
{
    public class InstallerAndConfigTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance per test and disposes it afterwards, so every test starts
        /// without a conf.ini.
        /// </summary>
        public void Dispose() => File.Delete(Ui.ConfPath);

        [Fact]
        public void Installer_CopiesTheExeAndWritesConfIniWithTheCurrentLanguage()
        {
            string target = Path.Combine(Ui.NewFolder(), "Launcher");
            // The installer copies the running exe from its own folder; here the test host runs it.
            string exeName = Path.GetFileName(Application.ExecutablePath);
            // The test assembly is copied into the base folder under the host executable's name,
            // which gives the installer a file to copy whose bytes are known.
            string exe = typeof(InstallerForm).Assembly.Location;
            File.Copy(exe, Path.Combine(LauncherConfig.GetLauncherBasePath(), exeName), true);
            // Spanish shows that the written conf.ini takes Lang.CurrentLanguage; both shortcuts
            // are unticked so only the copy and the config write happen.
            Lang.SetLanguage("es");
            Ui.Run(() =>
            {
                var form = new InstallerForm();
                form.Show();
                Ui.All(form).OfType<TextBox>().Single().Text = target;
                Ui.Find<CheckBox>(form, Lang.Get("Install_DesktopShortcut")).Checked = false;
                Ui.Find<CheckBox>(form, Lang.Get("Install_StartMenuShortcut")).Checked = false;
                Ui.Find<Button>(form, Lang.Get("Install_ButtonInstall")).PerformClick();
                Ui.PumpUntil(() => Ui.Find<Button>(form, Lang.Get("Install_ButtonFinish")).Visible);
            });
            Assert.Equal(File.ReadAllBytes(exe), File.ReadAllBytes(Path.Combine(target, exeName)));
            Assert.Equal(new[] { "[General]", "Language=es" }, File.ReadAllLines(Path.Combine(target, "conf.ini")));
            // Resets the language to pt so later tests do not start in Spanish.
            Lang.SetLanguage("pt");
        }

        [Fact]
        public void GamePaths_AreWrittenInPlaceAndKeepEveryOtherLine()
        {
            // Without a conf.ini there are no game paths and the games URL is the built-in
            // default.
            Assert.Empty(LauncherConfig.GetAllGamePaths());
            Assert.Equal("https://launcher-site.example/games.json", LauncherConfig.GetGamesUrl());
            // Only entries under [GamePaths] count as game paths; GamesUrl is read from [General],
            // and the same keys under [Other] are ignored.
            File.WriteAllLines(Ui.ConfPath, new[]
            {
                "[General]", "Language=pl", "GamesUrl=http://127.0.0.1:1/list.json", "",
                "[GamePaths]", "shard=/old", "arena=/arena", "", "[Other]", "GamesUrl=not-this", "shard=not-this"
            });
            var paths = LauncherConfig.GetAllGamePaths();
            Assert.Equal(2, paths.Count);
            // A key stored as shard is found as SHARD, so lookups ignore case.
            Assert.Equal("/old", paths["SHARD"]);
            paths.Remove("arena");
            paths["shard"] = "/new folder";
            // Saving rewrites only the [GamePaths] entries: shard's value changes and arena's line
            // goes, while every other line, blank ones included, stays in order.
            LauncherConfig.SetAllGamePaths(paths);
            Assert.Equal(new[]
            {
                "[General]", "Language=pl", "GamesUrl=http://127.0.0.1:1/list.json", "",
                "[GamePaths]", "shard=/new folder", "", "[Other]", "GamesUrl=not-this", "shard=not-this"
            }, File.ReadAllLines(Ui.ConfPath));
            Assert.Equal("http://127.0.0.1:1/list.json", LauncherConfig.GetGamesUrl());
        }

        [Fact]
        public void Language_SavedAndReadBack_LeavesGamePathsAlone()
        {
            // Saving the language must add it without losing the existing [GamePaths] entry.
            File.WriteAllLines(Ui.ConfPath, new[] { "[GamePaths]", "shard=/games/shard" });
            Lang.SetLanguage("ru");
            Lang.SaveToConfig(LauncherConfig.GetLauncherBasePath());
            Lang.SetLanguage("pt");
            Lang.LoadFromConfig(LauncherConfig.GetLauncherBasePath());
            Assert.Equal("ru", Lang.CurrentLanguage);
            Assert.Equal("/games/shard", LauncherConfig.GetAllGamePaths()["shard"]);

            // A Language key outside [General] is ignored, so loading leaves pt in place.
            File.WriteAllLines(Ui.ConfPath, new[] { "[General]", "[Other]", "Language=en" });
            Lang.SetLanguage("pt");
            Lang.LoadFromConfig(LauncherConfig.GetLauncherBasePath());
            Assert.Equal("pt", Lang.CurrentLanguage);
        }
    }
}
