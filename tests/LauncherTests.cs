using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace GalriVan.Tests
{
    /// <summary>Form1's jobs against games served by the test itself on 127.0.0.1.</summary>
    public class LauncherTests
    {
        /// <summary>
        /// Pumps messages until a label shows the translated status, which is how the test knows
        /// LoadGamesAsync ended with that outcome.
        /// </summary>
        private static Form1 OpenLauncher(string status)
        {
            var form = new Form1();
            form.Show();
            Ui.PumpUntil(() => Ui.Has<Label>(form, Lang.Get(status)));
            return form;
        }

        /// <summary>
        /// Reads, changes and writes back the whole path table, so entries stored before are kept.
        /// </summary>
        private static void StorePath(string gameId, string folder)
        {
            var paths = LauncherConfig.GetAllGamePaths();
            paths[gameId] = folder;
            LauncherConfig.SetAllGamePaths(paths);
        }

        /// <summary>A stand-in game that leaves a file named "played" in its working directory.</summary>
        private static void WriteGame(string folder)
        {
            // The file must be executable because Form1 starts it directly, with UseShellExecute
            // false.
            string game = Path.Combine(folder, "game.sh");
            File.WriteAllText(game, "#!/bin/sh\necho ran > played\n");
            Process.Start("chmod", "+x \"" + game + "\"").WaitForExit();
        }

        [Fact]
        public void GamesList_IsDownloadedAndShownOneRowPerGame()
        {
            using (var server = new TestServer())
            {
                // No paths are stored, so both rows must show Install.
                server.AddGames("shard", "arena");
                Ui.Run(() =>
                {
                    var form = OpenLauncher("Status_ChooseGame");
                    Assert.True(Ui.Has<Label>(form, "Game shard"));
                    Assert.True(Ui.Has<Label>(form, "Game arena"));
                    Assert.Equal(2, Ui.All(form).OfType<Button>().Count(b => b.Text == Lang.Get("Button_Install")));
                });
            }
        }

        [Fact]
        public void GamesList_EmptyOrFailing_SaysSo()
        {
            using (var server = new TestServer())
            {
                // An empty array must give Status_NoGames.
                server.AddGames();
                Ui.Run(() => OpenLauncher("Status_NoGames"));
                // Points GamesUrl at a path the server lacks, so it answers 404 and the download
                // throws.
                File.WriteAllText(Ui.ConfPath, File.ReadAllText(Ui.ConfPath).Replace("games.json", "missing.json"));
                Ui.Run(() =>
                {
                    // Registered before the form opens, because the error box appears as soon as
                    // loading fails.
                    var message = Ui.CatchMessage();
                    var form = OpenLauncher("Status_ErrorLoad");
                    Ui.PumpUntil(() => message() != null);
                    // Only the text before the first placeholder is compared, since the rest is
                    // the exception message.
                    Assert.StartsWith(Ui.Before(Lang.Get("Msg_ErrorDownloadGames")), message());
                });
            }
        }

        [Fact]
        public void Language_PickedFromMenu_IsSavedAndAppliedToTheWindow()
        {
            using (var server = new TestServer())
            {
                // Starting in Portuguese makes the language button's text known in advance.
                Lang.SetLanguage("pt");
                server.AddGames("shard");
                // An unrelated game path must survive the language save.
                StorePath("other", "/kept");
                Ui.Run(() =>
                {
                    var form = OpenLauncher("Status_ChooseGame");
                    var button = Ui.Find<Button>(form, "🇵🇹 Português");
                    button.PerformClick();
                    // The click only shows the menu; pumping waits until it is visible before an
                    // item is picked.
                    Ui.PumpUntil(() => button.ContextMenuStrip.Visible);
                    button.ContextMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text.EndsWith("English")).PerformClick();
                    // The texts change straight after the click, because LanguageItem_Click
                    // applies the language synchronously.
                    Assert.Equal("🇺🇸 English", button.Text);
                    Assert.True(Ui.Has<Button>(form, "Settings"));
                    Assert.True(Ui.Has<Button>(form, "Install"));
                    Assert.True(Ui.Has<Label>(form, "Choose a game."));
                });
                // The saved config must hold the new language and still keep GamesUrl and the
                // unrelated path.
                Assert.Contains("Language=en", File.ReadAllLines(Ui.ConfPath));
                Assert.Equal(server.Url + "games.json", LauncherConfig.GetGamesUrl());
                Assert.Equal("/kept", LauncherConfig.GetAllGamePaths()["other"]);
                Lang.SetLanguage("pt");
                // Loading again from conf.ini must bring back en over the pt set just before.
                Lang.LoadFromConfig(LauncherConfig.GetLauncherBasePath());
                Assert.Equal("en", Lang.CurrentLanguage);
            }
        }

        [Fact]
        public void Settings_SaveStoresEditedFoldersRemovesClearedOnesAndKeepsOthers()
        {
            using (var server = new TestServer())
            {
                server.AddGames("shard", "arena");
                StorePath("shard", "/old");
                StorePath("arena", "/arena");
                StorePath("other", "/kept");
                Ui.Run(() =>
                {
                    var form = OpenLauncher("Status_ChooseGame");
                    // The answer is registered before the click because ShowDialog blocks until
                    // the dialog closes; its timer ticks inside the dialog's modal loop.
                    Ui.Answer(f => f is SettingsForm, dialog =>
                    {
                        var boxes = Ui.All(dialog).OfType<TextBox>().ToList();
                        // Boxes come in games-list order and show the stored folders.
                        Assert.Equal(new[] { "/old", "/arena" }, boxes.Select(b => b.Text));
                        boxes[0].Text = "/new";
                        // A blank folder must remove that game's entry on save.
                        boxes[1].Text = " ";
                        Ui.Find<Button>(dialog, Lang.Get("Settings_Save")).PerformClick();
                    });
                    Ui.Find<Button>(form, Lang.Get("Settings_Title")).PerformClick();
                });
                var paths = LauncherConfig.GetAllGamePaths();
                Assert.Equal("/new", paths["shard"]);
                Assert.False(paths.ContainsKey("arena"));
                // Paths of games not in the list must be kept.
                Assert.Equal("/kept", paths["other"]);
            }
        }

        [Fact]
        public void Install_DownloadsEveryListedFileIntoTheChosenFolderAndStoresIt()
        {
            using (var server = new TestServer())
            {
                server.AddGames("shard");
                // files.xml lists a file in a subfolder so the test also checks that data is
                // created under the chosen folder.
                server.Add("/shard/files.xml", "<files><file>game.sh</file><file>data/world.txt</file></files>");
                server.Add("/shard/game.sh", "#!/bin/sh\n");
                server.Add("/shard/data/world.txt", "world");
                string folder = Path.Combine(Ui.NewFolder(), "Shard");
                bool pathRowFits = false;
                Ui.Run(() =>
                {
                    var form = OpenLauncher("Status_ChooseGame");
                    Ui.Answer(f => f is GameInstallPathForm, dialog =>
                    {
                        var box = Ui.All(dialog).OfType<TextBox>().Single();
                        var browse = Ui.Find<Button>(dialog, Lang.Get("Install_Browse"));
                        // Records whether Browse lies inside the dialog, to the right of the box,
                        // with the box below the Install to label; the flag is asserted after the
                        // run.
                        pathRowFits = dialog.ClientRectangle.Contains(browse.Bounds) && box.Right < browse.Left
                            && box.Top >= Ui.Find<Label>(dialog, Lang.Get("Install_InstallTo")).Bottom;
                        // With no stored path, the suggestion is the launcher base path plus the
                        // game name.
                        Assert.Equal(Path.Combine(LauncherConfig.GetLauncherBasePath(), "Game shard"), box.Text);
                        box.Text = folder;
                        Ui.Find<Button>(dialog, Lang.Get("Install_ButtonInstall")).PerformClick();
                    });
                    Ui.Find<Button>(form, Lang.Get("Button_Install")).PerformClick();
                    // Play appears only once the install has finished and the rows are rebuilt.
                    Ui.PumpUntil(() => Ui.Has<Button>(form, Lang.Get("Button_Play")));
                    Assert.True(Ui.Has<Label>(form, Lang.Get("Progress_Complete")));
                    var bar = Ui.All(form).OfType<GradientProgressBar>().Single();
                    // Two listed files give a Maximum of 2 and a final Value of 2.
                    Assert.Equal(2, bar.Maximum);
                    Assert.Equal(2, bar.Value);
                });
                Assert.True(pathRowFits);
                Assert.Equal("world", File.ReadAllText(Path.Combine(folder, "data", "world.txt")));
                Assert.True(File.Exists(Path.Combine(folder, "game.sh")));
                Assert.Equal(folder, LauncherConfig.GetAllGamePaths()["shard"]);
            }
        }

        [Fact]
        public void Install_WithAnEmptyFolder_WarnsAndKeepsTheDialogOpenUntilCancelled()
        {
            using (var server = new TestServer())
            {
                server.AddGames("shard");
                // Both flags are set inside the dialog's answer and checked after Run returns.
                string warning = null;
                bool stayedOpen = false;
                Ui.Run(() =>
                {
                    var form = OpenLauncher("Status_ChooseGame");
                    Ui.Answer(f => f is GameInstallPathForm, dialog =>
                    {
                        Ui.All(dialog).OfType<TextBox>().Single().Text = " ";
                        var message = Ui.CatchMessage();
                        // Clicked outside this tick, so the warning's own message loop runs.
                        dialog.BeginInvoke(new Action(() =>
                        {
                            Ui.Find<Button>(dialog, Lang.Get("Install_ButtonInstall")).PerformClick();
                            // The warning box was closed by the catcher inside PerformClick, so
                            // its text is ready here.
                            warning = message();
                            // DialogResult None means Install did not close the dialog.
                            stayedOpen = dialog.DialogResult == DialogResult.None;
                            Ui.Find<Button>(dialog, Lang.Get("Install_ButtonCancel")).PerformClick();
                        }));
                    });
                    Ui.Find<Button>(form, Lang.Get("Button_Install")).PerformClick();
                    // Cancel gives no folder, so the row still shows Install and nothing is
                    // stored.
                    Assert.True(Ui.Has<Button>(form, Lang.Get("Button_Install")));
                });
                Assert.Equal(Lang.Get("Msg_SelectFolder"), warning);
                Assert.True(stayedOpen);
                Assert.Empty(LauncherConfig.GetAllGamePaths());
            }
        }

        [Fact]
        public void Install_WithoutFilesXml_ShowsTheErrorAndDownloadsNothing()
        {
            using (var server = new TestServer())
            {
                // No files.xml is served, so the server answers 404 for the list.
                server.AddGames("shard");
                string folder = Path.Combine(Ui.NewFolder(), "Shard");
                Ui.Run(() =>
                {
                    var form = OpenLauncher("Status_ChooseGame");
                    Ui.Answer(f => f is GameInstallPathForm, dialog =>
                    {
                        Ui.All(dialog).OfType<TextBox>().Single().Text = folder;
                        Ui.Find<Button>(dialog, Lang.Get("Install_ButtonInstall")).PerformClick();
                    });
                    // Registered before the click; the error box shows after the path dialog
                    // closes, while the install is awaited.
                    var message = Ui.CatchMessage();
                    Ui.Find<Button>(form, Lang.Get("Button_Install")).PerformClick();
                    Ui.PumpUntil(() => message() != null);
                    Assert.StartsWith(Ui.Before(Lang.Get("Msg_ErrorDownloadXml")), message());
                    // The failed install still ends in a rebuild, leaving the Install button.
                    Ui.PumpUntil(() => Ui.Has<Button>(form, Lang.Get("Button_Install")));
                });
                // Only DownloadFiles creates the folder, and it never runs here.
                Assert.False(Directory.Exists(folder));
            }
        }

        /// <summary>Form1 open on one game whose stored folder holds its executable.</summary>
        private static void WithInstalledGame(Action<Form1, string> act)
        {
            // The script file is written and its folder stored before the form opens, so the first
            // build already shows Play.
            using (var server = new TestServer())
            {
                server.AddGames("shard");
                string folder = Ui.NewFolder();
                WriteGame(folder);
                StorePath("shard", folder);
                Ui.Run(() => act(OpenLauncher("Status_ChooseGame"), folder));
            }
        }

        [Fact]
        public void Play_StartsTheExecutableInTheGameFolder()
        {
            WithInstalledGame((form, folder) =>
            {
                Ui.Find<Button>(form, Lang.Get("Button_Play")).PerformClick();
                // The played file appears only if the script ran with the game folder as its
                // working directory.
                Ui.PumpUntil(() => File.Exists(Path.Combine(folder, "played")));
            });
        }

        [Fact]
        public void Play_WithTheExecutableGone_SaysWhichFileIsMissing()
        {
            WithInstalledGame((form, folder) =>
            {
                // Removing the executable after the rows were built makes Play hit the
                // missing-file branch.
                File.Delete(Path.Combine(folder, "game.sh"));
                var message = Ui.CatchMessage();
                Ui.Find<Button>(form, Lang.Get("Button_Play")).PerformClick();
                Ui.PumpUntil(() => message() != null);
                // The message must name the full path that was looked for.
                Assert.Equal(Lang.Get("Msg_GameFileNotFound", Path.Combine(folder, "game.sh")), message());
                // The row must be rebuilt back to Install.
                Assert.True(Ui.Has<Button>(form, Lang.Get("Button_Install")));
            });
        }
    }
}
