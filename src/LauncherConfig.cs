using System;
using System.Collections.Generic;
using System.IO;

namespace GalriVan
{
    /// <summary>
    /// Launcher settings kept in conf.ini beside the exe: [General] holds Language= (written by
    /// InstallerForm and Lang) and GamesUrl=; [GamePaths] holds one "game id=folder" line a game.
    /// </summary>
    public static class LauncherConfig
    {
        private const string ConfigFileName = "conf.ini";
        private const string GamePathsSection = "[GamePaths]";
        /// <summary>Placeholder on the same site as the installer's terms link.</summary>
        private const string DefaultGamesUrl = "https://launcher-site.example/games.json";

        /// <summary>The launcher's own folder, where conf.ini lives (no trailing separator).</summary>
        public static string GetLauncherBasePath()
        {
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        /// <summary>GamesUrl= under [General], else the placeholder default.</summary>
        public static string GetGamesUrl()
        {
            string url = null;
            ReadSection("[General]", (key, value) => { if (url == null && key.Equals("GamesUrl", StringComparison.OrdinalIgnoreCase)) url = value; });
            return string.IsNullOrEmpty(url) ? DefaultGamesUrl : url;
        }

        /// <summary>A new dictionary game id → folder from [GamePaths]; empty when there is none.</summary>
        public static Dictionary<string, string> GetAllGamePaths()
        {
            var paths = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            ReadSection(GamePathsSection, (key, value) => paths[key] = value);
            return paths;
        }

        /// <summary>
        /// Replaces the [GamePaths] section with the given entries, in place, or at the end of the
        /// file when there was none. Every other line of conf.ini is written back unchanged.
        /// </summary>
        public static void SetAllGamePaths(Dictionary<string, string> paths)
        {
            string confPath = ConfPath();
            var lines = File.Exists(confPath) ? new List<string>(File.ReadAllLines(confPath)) : new List<string>();
            int start = lines.FindIndex(l => l.Trim().Equals(GamePathsSection, StringComparison.OrdinalIgnoreCase));
            if (start < 0)
            {
                if (lines.Count > 0 && !string.IsNullOrWhiteSpace(lines[lines.Count - 1]))
                    lines.Add("");
                start = lines.Count;
            }
            else
            {
                // The old section runs up to the next header; a blank line before it is kept.
                int end = start + 1;
                while (end < lines.Count && !IsHeader(lines[end].Trim())) end++;
                while (end > start + 1 && string.IsNullOrWhiteSpace(lines[end - 1]) && end < lines.Count) end--;
                lines.RemoveRange(start, end - start);
            }
            var section = new List<string> { GamePathsSection };
            foreach (var pair in paths)
                section.Add(pair.Key + "=" + pair.Value);
            lines.InsertRange(start, section);
            File.WriteAllLines(confPath, lines);
        }

        private static string ConfPath()
        {
            return Path.Combine(GetLauncherBasePath(), ConfigFileName);
        }

        private static bool IsHeader(string trimmed)
        {
            return trimmed.StartsWith("[") && trimmed.EndsWith("]");
        }

        /// <summary>Calls onEntry for each "key=value" line of the first section with that header.</summary>
        private static void ReadSection(string header, Action<string, string> onEntry)
        {
            string confPath = ConfPath();
            if (!File.Exists(confPath)) return;
            bool inSection = false;
            foreach (string line in File.ReadAllLines(confPath))
            {
                string trimmed = line.Trim();
                if (IsHeader(trimmed))
                {
                    if (inSection) return;
                    inSection = trimmed.Equals(header, StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                int eq = trimmed.IndexOf('=');
                if (inSection && eq > 0)
                    onEntry(trimmed.Substring(0, eq).Trim(), trimmed.Substring(eq + 1).Trim());
            }
        }
    }
}
