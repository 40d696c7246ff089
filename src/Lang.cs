/*
 * Holds per-language text tables and a current language code, and turns UI text keys into
 * translated text through a fallback chain. The static constructor builds the Portuguese and
 * English tables first, then builds the other tables by copying the English one and overwriting
 * selected keys, and finally picks a starting language from the OS culture. LoadFromConfig and
 * SetLanguage can then replace that choice, and SaveToConfig writes it back as the Language= entry
 * of the [General] section of conf.ini in a given directory. Get reads the current code on every
 * call, so a change affects only lookups made after it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace GalriVan
{
    /// <summary>
    /// Built-in localization for the launcher's supported languages.
    /// </summary>
    public static class Lang
    {
        /// <summary>
        /// Maps a language code to its key-to-text table. Both the outer and the inner dictionaries
        /// compare keys with OrdinalIgnoreCase, so "EN" finds the "en" table and "button_play"
        /// finds "Button_Play". The codes stored here are the only ones that SetLanguage and
        /// LoadFromConfig accept.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, string>> _strings =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Keeps the code in the casing it was given, so SetLanguage("EN") stores "EN". It is
        /// assigned only the result of DetectOsLanguage or a value found as a key in _strings.
        /// Readers go through CurrentLanguage, which maps null to "pt".
        /// </summary>
        private static string _currentLanguage;

        // Supported languages: code → (nativeName, flag emoji)
        // Portuguese is the default, English second, then alphabetical.
        public static readonly IReadOnlyList<Tuple<string, string, string>> SupportedLanguages =
            new List<Tuple<string, string, string>>
            {
                Tuple.Create("pt", "Português", "🇵🇹"),
                Tuple.Create("en", "English", "🇺🇸"),
                Tuple.Create("es", "Español", "🇪🇸"),
                Tuple.Create("pl", "Polski", "🇵🇱"),
                Tuple.Create("ru", "Русский", "🇷🇺"),
                Tuple.Create("vi", "Tiếng Việt", "🇻🇳"),
            };

        /// <summary>
        /// Static field initializers run before this body, so _strings and SupportedLanguages
        /// already exist when the Register methods fill the table and DetectOsLanguage reads it.
        /// </summary>
        static Lang()
        {
            // Order matters here. RegisterEs, RegisterPl, RegisterRu and RegisterVi all read
            // _strings["en"], so RegisterEn must run before them. Otherwise the indexer throws
            // KeyNotFoundException, and every later use of Lang fails with a
            // TypeInitializationException.
            RegisterPt();
            RegisterEn();
            // These four calls only read the English table and write their own entry, so their
            // order among themselves does not matter. Each code they register matches an entry in
            // SupportedLanguages.
            RegisterEs();
            RegisterPl();
            RegisterRu();
            RegisterVi();

            // Detection runs last because it checks each candidate against _strings. Before
            // registration every check would miss, and the result would always be "pt".
            _currentLanguage = DetectOsLanguage();
        }

        /// <summary>
        /// Switches the language only when code names a registered table; unknown codes are ignored
        /// silently and the previous choice stays. Whichever of SetLanguage and LoadFromConfig runs
        /// last decides the current language, and nothing reaches disk until SaveToConfig is
        /// called.
        /// </summary>
        public static void SetLanguage(string code)
        {
            // The early return also keeps null away from ContainsKey, which throws
            // ArgumentNullException for a null key.
            if (string.IsNullOrEmpty(code)) return;
            // The match is case-insensitive, so "Ru" is accepted and stored as "Ru". Get still
            // finds the table because its lookups use the same comparer.
            if (_strings.ContainsKey(code))
                _currentLanguage = code;
        }

        /// <summary>
        /// Saves the current code as Language=&lt;code&gt; in conf.ini, editing the file line by
        /// line so the other lines are written back as read. One of three things happens: an
        /// existing Language= line in the first [General] section is rewritten, a missing one is
        /// inserted right after that header, or a new [General] section is appended at the end. Any
        /// exception from reading or writing is swallowed, so the caller gets no sign of failure.
        /// </summary>
        public static void SaveToConfig(string baseDirectory)
        {
            // With a null or empty directory nothing is read or written.
            if (string.IsNullOrEmpty(baseDirectory)) return;
            try
            {
                string confPath = Path.Combine(baseDirectory, "conf.ini");
                // A missing file starts as an empty list. That leads to the append branch below,
                // which creates conf.ini holding only the [General] header and the Language line.
                List<string> lines = File.Exists(confPath)
                    ? new List<string>(File.ReadAllLines(confPath))
                    : new List<string>();

                // inGeneral records that the scan is inside the first [General] section.
                // generalIndex remembers that header's line so the insert branch can place the
                // entry right after it.
                bool inGeneral = false;
                int generalIndex = -1;
                for (int i = 0; i < lines.Count; i++)
                {
                    string trimmed = lines[i].Trim();
                    // Any trimmed line wrapped in square brackets counts as a section header,
                    // whatever its contents.
                    if (trimmed.StartsWith("[") && trimmed.EndsWith("]"))
                    {
                        // Reaching another header inside [General] means that section ended with
                        // no Language= line. Breaking here leaves inGeneral true, which the code
                        // after the loop uses to insert rather than append; a second [General]
                        // header later in the file is never reached.
                        if (inGeneral) break;
                        if (trimmed.Equals("[General]", StringComparison.OrdinalIgnoreCase))
                        {
                            inGeneral = true;
                            generalIndex = i;
                        }
                    }
                    else if (inGeneral && trimmed.StartsWith("Language=", StringComparison.OrdinalIgnoreCase))
                    {
                        // Only the first Language= line of the section is rewritten. The file is
                        // saved at once, and the return skips both fallback branches. The match
                        // needs "Language=" with no space before the equals sign, so a line such
                        // as "Language = en" is not recognized and a new entry gets inserted as
                        // well.
                        lines[i] = "Language=" + (_currentLanguage ?? "pt");
                        File.WriteAllLines(confPath, lines);
                        return;
                    }
                }

                // Example: the lines ["[General]", "Path=C:\\Games", "[Other]"] have no Language=
                // line. The scan breaks at "[Other]" with generalIndex 0, so "Language=en" is
                // inserted at index 1, ahead of the Path line.
                if (inGeneral && generalIndex >= 0)
                {
                    // Inserting right after the header puts Language first in the section; every
                    // other line keeps its relative order.
                    lines.Insert(generalIndex + 1, "Language=" + (_currentLanguage ?? "pt"));
                    File.WriteAllLines(confPath, lines);
                }
                else
                {
                    // With no [General] header in the file, a new section is appended. A blank
                    // separator is added first only when the last line has text, so an empty file
                    // gets no leading blank line.
                    if (lines.Count > 0 && !string.IsNullOrWhiteSpace(lines[lines.Count - 1]))
                        lines.Add("");
                    lines.Add("[General]");
                    lines.Add("Language=" + (_currentLanguage ?? "pt"));
                    File.WriteAllLines(confPath, lines);
                }
            }
            catch { }
        }

        /// <summary>
        /// Picks the first registered code from two sources: the current UI culture's two-letter
        /// language, then the installed UI culture's. It falls back to "pt" when neither matches or
        /// reading a culture throws. Example: a "de-DE" UI culture gives "de", which has no table,
        /// so an installed "en-US" culture yields "en"; if both cultures are "de-DE" the result is
        /// "pt".
        /// </summary>
        private static string DetectOsLanguage()
        {
            try
            {
                // Only the language part of the culture is used, so "pt-BR" and "pt-PT" both map
                // to "pt" and regional variants share one table.
                string twoLetter = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                if (_strings.ContainsKey(twoLetter))
                    return twoLetter;

                twoLetter = CultureInfo.InstalledUICulture.TwoLetterISOLanguageName;
                if (_strings.ContainsKey(twoLetter))
                    return twoLetter;
            }
            catch { }

            // This fallback matches the null default of CurrentLanguage, so both paths end on
            // Portuguese.
            return "pt";
        }

        /// <summary>Current language code, always one of the available codes ("pt", "en", ...).</summary>
        public static string CurrentLanguage { get { return _currentLanguage ?? "pt"; } }

        /// <summary>
        /// Reads Language= from conf.ini. If a valid saved language exists, it overrides
        /// the OS-detected language.
        /// </summary>
        public static void LoadFromConfig(string baseDirectory)
        {
            // Reading is a no-op for a null or empty directory or a missing file, and the
            // OS-detected or previously set language stays.
            if (string.IsNullOrEmpty(baseDirectory)) return;

            try
            {
                string confPath = Path.Combine(baseDirectory, "conf.ini");
                if (!File.Exists(confPath)) return;

                string[] lines = File.ReadAllLines(confPath);
                bool inGeneral = false;
                foreach (string line in lines)
                {
                    string trimmed = line.Trim();

                    // Like SaveToConfig, this loop stops at the next section header after
                    // [General], so a Language= line in a later section is never read.
                    if (inGeneral && trimmed.StartsWith("[") && trimmed.EndsWith("]"))
                        break;
                    // The [General] test comes after the header break, so a second [General]
                    // header ends the scan instead of restarting it.
                    if (trimmed.Equals("[General]", StringComparison.OrdinalIgnoreCase))
                    {
                        inGeneral = true;
                        continue;
                    }

                    // Only the first Language= line in the section is used. The loop exits after
                    // it whether or not its value is accepted, so a valid entry further down
                    // cannot override an invalid earlier one.
                    if (inGeneral && trimmed.StartsWith("Language=", StringComparison.OrdinalIgnoreCase))
                    {
                        // 9 is the length of "Language=". Example: the trimmed line "Language= es"
                        // gives " es", which trims to "es". The prefix match ignores case, so
                        // "language=RU" also matches and stores "RU".
                        string saved = trimmed.Substring(9).Trim();
                        // An unregistered value such as "fr" leaves the current language unchanged
                        // rather than forcing a default.
                        if (!_strings.ContainsKey(saved))
                            break;
                        _currentLanguage = saved;
                        break;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Resolves a key in four steps: the current language's table, then English, then
        /// Portuguese, and finally the key itself. A missing translation therefore never throws; it
        /// shows in the UI as the raw key. The es, pl, ru and vi tables start as copies of English,
        /// so for them any English key is found in step one; the later steps mainly matter for
        /// Portuguese and for keys missing from English. Key matching ignores case.
        /// </summary>
        public static string Get(string key)
        {
            // Returns null or "" unchanged. Passing null on to TryGetValue would throw
            // ArgumentNullException.
            if (string.IsNullOrEmpty(key)) return key;

            Dictionary<string, string> dict;
            string value;

            // Reading CurrentLanguage rather than the field means a null field is looked up as
            // "pt".
            if (_strings.TryGetValue(CurrentLanguage, out dict) && dict.TryGetValue(key, out value))
                return value;

            // This skips a second English lookup when English is already current. The !=
            // comparison is case-sensitive, so a code stored as "EN" repeats the lookup, with the
            // same result.
            if (CurrentLanguage != "en" && _strings.TryGetValue("en", out dict) && dict.TryGetValue(key, out value))
                return value;

            // Example: with "pt" current and a key found only in the English table, step two
            // returns the English text. With "en" current and a key found only in the Portuguese
            // table, this step returns the Portuguese text.
            if (_strings.TryGetValue("pt", out dict) && dict.TryGetValue(key, out value))
                return value;

            // Returning the key keeps callers working when a key is misspelled or not yet
            // translated: Get("Unknown_Key") yields "Unknown_Key".
            return key;
        }

        /// <summary>
        /// Looks up the template with the plain overload, then fills its {n} placeholders with
        /// string.Format under the current culture. A call that passes no extra arguments binds to
        /// Get(string) instead, and the placeholders stay as literal text.
        /// </summary>
        public static string Get(string key, params object[] args)
        {
            string template = Get(key);
            // With a null or empty array no formatting is done, so braces in the template remain
            // literal.
            if (args == null || args.Length == 0)
                return template;

            try
            {
                // Example: Get("Msg_Error", "timeout") in English gives "Error: timeout".
                // Install_RequiredAvailable needs both {0} and {1}, so passing only one argument
                // makes string.Format throw FormatException.
                return string.Format(template, args);
            }
            catch
            {
                // Any formatting failure, such as a missing argument for {1}, returns the raw
                // template instead of throwing, so the message still appears with its placeholders
                // visible.
                return template;
            }
        }

        #region Languages

        /// <summary>
        /// Builds the Portuguese table, the last fallback in Get. The collection initializer calls
        /// Add, so a duplicate key, even one that differs only in case under this comparer, throws
        /// ArgumentException during static construction and leaves Lang unusable.
        /// </summary>
        private static void RegisterPt()
        {
            var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                // Form1 (launcher)
                { "Form_Title", "GALRIVAN" },
                { "Header_Home", "HOME OF LINEAGE" },
                { "Header_Nav_Forums", "Fóruns" },
                { "Header_Nav_Ranking", "Ranking" },
                { "Header_Nav_Register", "Criar conta" },
                { "Header_Nav_PlayerPanel", "Painel do jogador" },
                { "Loading_Data", "Os dados estão sendo carregados." },
                { "Loading_Images", "Carregando imagens dos cards..." },
                { "Loading_FilesList", "Baixando lista de arquivos dos jogos..." },
                { "Loading_CheckingGames", "Verificando jogos instalados..." },
                { "Status_ChooseGame", "Escolha um jogo." },
                { "Status_NoGames", "Nenhum jogo ativo no momento." },
                { "Status_ErrorLoad", "Erro ao carregar lista de jogos." },
                { "Button_Play", "Jogar" },
                { "Button_Install", "Instalar" },
                { "Button_Update", "Atualizar" },
                { "Button_Cancel", "Cancelar" },
                { "Button_Back", "Escolher outro jogo" },
                { "Button_OK", "OK" },
                { "Button_Yes", "Sim" },
                { "Button_No", "Não" },
                { "Button_KeepFiles", "Manter arquivos" },
                { "Button_DeleteFiles", "Excluir arquivos" },
                { "Button_CloseAnyway", "Sim, fechar" },
                { "Button_PlayWithoutUpdate", "Jogar sem atualizar" },
                { "Button_UpdateNow", "Atualizar agora" },
                { "Progress_Verifying", "Verificando..." },
                { "Progress_DownloadingList", "Baixando lista..." },
                { "Progress_VerifyingFile", "Verificando" },
                { "Progress_Downloading", "Baixando" },
                { "Progress_Complete", "Concluído" },
                { "Title_Error", "Erro" },
                { "Title_Update", "Atualização" },
                { "Title_GameUpdateChoice", "Atualização disponível" },
                { "Title_CloseGameForUpdate", "Fechar o jogo" },
                { "Title_InstallCanceled", "Instalação cancelada" },
                { "Title_CloseLauncher", "Fechar launcher" },
                { "Title_Notice", "Aviso" },
                { "Msg_ErrorDownloadGames", "Erro ao baixar lista de jogos:\n{0}" },
                { "Msg_Error", "Erro: {0}" },
                { "Msg_ErrorStartGame", "Erro ao iniciar o jogo:\n{0}" },
                { "Msg_GameFileNotFound", "Arquivo do jogo não encontrado:\n{0}" },
                { "Msg_InstallCancelQuestion", "Deseja excluir os arquivos parcialmente baixados de {0}?" },
                { "Msg_CannotDeleteFiles", "Não foi possível excluir os arquivos:\n{0}" },
                { "Msg_CloseWithDownload", "Há uma instalação ou atualização em andamento. Deseja realmente fechar e interromper?" },
                { "Msg_UpdateLauncherError", "Erro ao finalizar atualização do launcher:\n{0}" },
                { "Msg_UpdateAvailable", "Uma nova versão do launcher está disponível. Deseja atualizar agora?" },
                { "Msg_GameUpdateOrPlay", "Há uma atualização para {0}. Deseja atualizar agora ou abrir o jogo com a versão instalada e atualizar depois?" },
                { "Msg_CloseGameForUpdate", "Para atualizar ou reparar os arquivos, os jogos em execução precisam ser fechados. Todos os processos dos jogos deste launcher serão encerrados. Deseja continuar?" },
                { "Msg_CouldNotCloseGame", "Não foi possível encerrar o jogo:\n{0}" },
                { "Msg_UpdateDownloadError", "Erro ao baixar atualização:\n{0}" },
                { "Msg_ErrorDownloadXml", "Erro ao baixar o arquivo files.xml: {0}" },
                { "Game_ThisGame", "este jogo" },

                // InstallForm (installer)
                { "InstallForm_Title", "Instalação do GalriVan" },
                { "Install_AppName", "GalriVan" },
                { "Install_Subtitle", "Gerenciador de cliente para servidores Shard" },
                { "Install_InstallTo", "Instalar em:" },
                { "Install_Browse", "Procurar..." },
                { "Install_DesktopShortcut", "Criar atalho na área de trabalho" },
                { "Install_StartMenuShortcut", "Criar atalho no Menu Iniciar" },
                { "Install_Required", "Necessário: ~{0} MB" },
                { "Install_Available", "Disponível: {0} MB" },
                { "Install_RequiredAvailable", "Necessário: ~{0} MB | Disponível: {1} MB" },
                { "Install_Terms", "Ao instalar, você concorda com os Termos e Condições" },
                { "Install_TermsLink", "Termos e Condições" },
                { "Install_ButtonInstall", "Instalar" },
                { "Install_ButtonCancel", "Cancelar" },
                { "Install_Installing", "Instalando..." },
                { "Install_CopyingFiles", "Copiando arquivos..." },
                { "Install_Complete", "Instalação Concluída" },
                { "Install_SuccessMessage", "GalriVan foi instalado com sucesso." },
                { "Install_StartLauncher", "Iniciar GalriVan" },
                { "Install_ButtonFinish", "Concluir" },
                { "Msg_InstallError", "Erro durante a instalação:\n{0}" },
                { "Msg_SelectFolder", "Selecione a pasta de instalação" },

                // SettingsForm
                { "Settings_Title", "Configurações" },
                { "Settings_GamePath", "Pasta de instalação" },
                { "Settings_Browse", "Procurar..." },
                { "Settings_Save", "Salvar" },
                { "Settings_Close", "Fechar" },

                // First-run game install location prompt
                { "GameInstall_Title", "Onde instalar o jogo?" },
                { "GameInstall_Description", "Escolha a pasta onde {0} será instalado. Recomendamos uma pasta no mesmo local do launcher." },
                { "Msg_InstallLocationConfirm", "O jogo {0} será instalado em:\n\n{1}\n\nDeseja continuar?" },
                { "Button_Continue", "Continuar" },
                { "Msg_NotEnoughSpace", "Não há espaço suficiente em disco.\nNecessário: {0} MB.\nDisponível: {1} MB." },

                // Context menu
                { "Menu_OpenFolder", "Abrir Pasta" },
                { "Menu_Repair", "Reparar" },
                { "Menu_Uninstall", "Desinstalar" },
                { "Menu_ChangeGameLanguage", "Alterar idioma do jogo" },

                { "Title_Uninstall", "Desinstalar jogo" },
                { "Msg_UninstallConfirm", "Deseja realmente desinstalar {0}? Os arquivos do jogo serão removidos." },

                { "Title_SelectGameLanguage", "Idioma do jogo" },
                { "Msg_SelectGameLanguage", "Selecione o idioma de conteúdo para {0}." },
                { "Msg_GameLanguageSaved", "Idioma de {0} salvo como {1}." },
            };

            // The indexer assignment replaces any existing "pt" table instead of throwing.
            _strings["pt"] = d;
        }

        /// <summary>
        /// Builds the English table. It is both the second fallback in Get and the base that
        /// RegisterEs, RegisterPl, RegisterRu and RegisterVi copy, so a key added here appears in
        /// English in those languages until they override it. The duplicate-key rule of the
        /// Portuguese initializer applies here too.
        /// </summary>
        private static void RegisterEn()
        {
            var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                // Form1 (launcher)
                { "Form_Title", "GALRIVAN" },
                { "Header_Home", "HOME OF LINEAGE" },
                { "Header_Nav_Forums", "Forums" },
                { "Header_Nav_Ranking", "Ranking" },
                { "Header_Nav_Register", "Create account" },
                { "Header_Nav_PlayerPanel", "Player panel" },
                { "Loading_Data", "Loading data..." },
                { "Loading_Images", "Loading card images..." },
                { "Loading_FilesList", "Downloading game file lists..." },
                { "Loading_CheckingGames", "Checking installed games..." },
                { "Status_ChooseGame", "Choose a game." },
                { "Status_NoGames", "No games available at the moment." },
                { "Status_ErrorLoad", "Error loading game list." },
                { "Button_Play", "Play" },
                { "Button_Install", "Install" },
                { "Button_Update", "Update" },
                { "Button_Cancel", "Cancel" },
                { "Button_Back", "Choose another game" },
                { "Button_OK", "OK" },
                { "Button_Yes", "Yes" },
                { "Button_No", "No" },
                { "Button_KeepFiles", "Keep files" },
                { "Button_DeleteFiles", "Delete files" },
                { "Button_CloseAnyway", "Yes, close" },
                { "Button_PlayWithoutUpdate", "Play without updating" },
                { "Button_UpdateNow", "Update now" },
                { "Progress_Verifying", "Verifying..." },
                { "Progress_DownloadingList", "Downloading list..." },
                { "Progress_VerifyingFile", "Verifying" },
                { "Progress_Downloading", "Downloading" },
                { "Progress_Complete", "Complete" },
                { "Title_Error", "Error" },
                { "Title_Update", "Update" },
                { "Title_GameUpdateChoice", "Update available" },
                { "Title_CloseGameForUpdate", "Close the game" },
                { "Title_InstallCanceled", "Installation canceled" },
                { "Title_CloseLauncher", "Close launcher" },
                { "Title_Notice", "Notice" },
                { "Msg_ErrorDownloadGames", "Error downloading game list:\n{0}" },
                { "Msg_Error", "Error: {0}" },
                { "Msg_ErrorStartGame", "Error starting game:\n{0}" },
                { "Msg_GameFileNotFound", "Game file not found:\n{0}" },
                { "Msg_InstallCancelQuestion", "Do you want to delete the partially downloaded files for {0}?" },
                { "Msg_CannotDeleteFiles", "Could not delete files:\n{0}" },
                { "Msg_CloseWithDownload", "An installation or update is in progress. Do you really want to close and interrupt it?" },
                { "Msg_UpdateLauncherError", "Error finishing launcher update:\n{0}" },
                { "Msg_UpdateAvailable", "A new version of the launcher is available. Do you want to update now?" },
                { "Msg_GameUpdateOrPlay", "An update is available for {0}. Do you want to update now, or launch the installed version and update later?" },
                { "Msg_CloseGameForUpdate", "To update or repair files, running games must be closed. All processes of games managed by this launcher will be closed. Do you want to continue?" },
                { "Msg_CouldNotCloseGame", "Could not close the game:\n{0}" },
                { "Msg_UpdateDownloadError", "Error downloading update:\n{0}" },
                { "Msg_ErrorDownloadXml", "Error downloading files.xml: {0}" },
                { "Game_ThisGame", "this game" },

                // InstallForm (installer)
                { "InstallForm_Title", "GalriVan Installation" },
                { "Install_AppName", "GalriVan" },
                { "Install_Subtitle", "Client manager for Shard servers" },
                { "Install_InstallTo", "Install to:" },
                { "Install_Browse", "Browse..." },
                { "Install_DesktopShortcut", "Create desktop shortcut" },
                { "Install_StartMenuShortcut", "Create Start Menu shortcut" },
                { "Install_Required", "Required: ~{0} MB" },
                { "Install_Available", "Available: {0} MB" },
                { "Install_RequiredAvailable", "Required: ~{0} MB | Available: {1} MB" },
                { "Install_Terms", "By installing, you agree to the Terms and Conditions" },
                { "Install_TermsLink", "Terms and Conditions" },
                { "Install_ButtonInstall", "Install" },
                { "Install_ButtonCancel", "Cancel" },
                { "Install_Installing", "Installing..." },
                { "Install_CopyingFiles", "Copying files..." },
                { "Install_Complete", "Installation Complete" },
                { "Install_SuccessMessage", "GalriVan was installed successfully." },
                { "Install_StartLauncher", "Start GalriVan" },
                { "Install_ButtonFinish", "Finish" },
                { "Msg_InstallError", "Error during installation:\n{0}" },
                { "Msg_SelectFolder", "Select installation folder" },

                // SettingsForm
                { "Settings_Title", "Settings" },
                { "Settings_GamePath", "Installation folder" },
                { "Settings_Browse", "Browse..." },
                { "Settings_Save", "Save" },
                { "Settings_Close", "Close" },

                // First-run game install location prompt
                { "GameInstall_Title", "Where to install the game?" },
                { "GameInstall_Description", "Choose the folder where {0} will be installed. We recommend a folder in the same location as the launcher." },
                { "Msg_InstallLocationConfirm", "The game {0} will be installed at:\n\n{1}\n\nDo you want to continue?" },
                { "Button_Continue", "Continue" },
                { "Msg_NotEnoughSpace", "Not enough disk space.\nRequired: {0} MB.\nAvailable: {1} MB." },

                // Context menu
                { "Menu_OpenFolder", "Open Folder" },
                { "Menu_Repair", "Repair" },
                { "Menu_Uninstall", "Uninstall" },
                { "Menu_ChangeGameLanguage", "Change game language" },

                { "Title_Uninstall", "Uninstall game" },
                { "Msg_UninstallConfirm", "Do you really want to uninstall {0}? The game files will be removed." },

                { "Title_SelectGameLanguage", "Game language" },
                { "Msg_SelectGameLanguage", "Select the content language for {0}." },
                { "Msg_GameLanguageSaved", "{0} language saved as {1}." },
            };

            // This entry must exist before any derived table is built, since those methods read
            // _strings["en"] directly.
            _strings["en"] = d;
        }

        /// <summary>
        /// Builds the Spanish table as a copy of the English one with selected keys overwritten.
        /// Every key not set below shows the English text.
        /// </summary>
        private static void RegisterEs()
        {
            // Spanish: Español
            Dictionary<string, string> en = _strings["en"];
            // A fresh dictionary with the same comparer, so the overrides below leave the English
            // table untouched and keys stay case-insensitive.
            var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Copying first gives the Spanish table every English key. The overrides use the
            // indexer, so setting a key twice keeps the last value instead of throwing.
            foreach (var kv in en) d[kv.Key] = kv.Value;

            // An override whose key is not in the English table adds a new key for this language
            // only. A misspelled key therefore leaves the English text in place for the intended
            // key.
            d["Button_Play"] = "Jugar";
            d["Button_Install"] = "Instalar";
            d["Button_Update"] = "Actualizar";
            d["Button_Cancel"] = "Cancelar";
            d["Button_Back"] = "Elegir otro juego";
            d["Loading_Data"] = "Cargando datos...";
            d["Status_ChooseGame"] = "Elige un juego.";
            d["Settings_Title"] = "Configuración";
            d["Settings_Close"] = "Cerrar";
            d["Menu_OpenFolder"] = "Abrir carpeta";
            d["Menu_Repair"] = "Reparar";
            d["Menu_Uninstall"] = "Desinstalar";
            d["Title_GameUpdateChoice"] = "Actualización disponible";
            d["Msg_GameUpdateOrPlay"] = "Hay una actualización para {0}. ¿Desea actualizar ahora o abrir el juego con la versión instalada y actualizar después?";
            d["Button_PlayWithoutUpdate"] = "Jugar sin actualizar";
            d["Button_UpdateNow"] = "Actualizar ahora";
            d["Title_CloseGameForUpdate"] = "Cerrar el juego";
            d["Msg_CloseGameForUpdate"] = "Para actualizar o reparar archivos, deben cerrarse los juegos en ejecución. Se cerrarán todos los procesos de los juegos de este launcher. ¿Desea continuar?";
            d["Msg_CouldNotCloseGame"] = "No se pudo cerrar el juego:\n{0}";
            d["Header_Home"] = "HOME OF LINEAGE";
            d["Header_Nav_Forums"] = "Foros";
            d["Header_Nav_Ranking"] = "Ranking";
            d["Header_Nav_Register"] = "Crear cuenta";
            d["Header_Nav_PlayerPanel"] = "Panel del jugador";
            d["Loading_Images"] = "Cargando imágenes de las tarjetas...";
            d["Loading_FilesList"] = "Descargando listas de archivos de los juegos...";
            d["Loading_CheckingGames"] = "Comprobando juegos instalados...";
            d["Status_NoGames"] = "No hay juegos disponibles en este momento.";
            d["Status_ErrorLoad"] = "Error al cargar la lista de juegos.";

            // Stored under "es", the code listed for Spanish in SupportedLanguages.
            _strings["es"] = d;
        }

        /// <summary>
        /// Russian table, built the same way: copy English, then overwrite. Keys not set below,
        /// such as Msg_Error, fall through as English text.
        /// </summary>
        private static void RegisterRu()
        {
            // Russian: Русский
            Dictionary<string, string> en = _strings["en"];
            var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var kv in en) d[kv.Key] = kv.Value;

            d["Button_Play"] = "Играть";
            d["Button_Install"] = "Установить";
            d["Button_Update"] = "Обновить";
            d["Button_Cancel"] = "Отмена";
            d["Button_Back"] = "Выбрать другую игру";
            d["Loading_Data"] = "Загрузка данных...";
            d["Status_ChooseGame"] = "Выберите игру.";
            d["Settings_Title"] = "Настройки";
            d["Settings_Close"] = "Закрыть";
            d["Menu_OpenFolder"] = "Открыть папку";
            d["Menu_Repair"] = "Ремонт";
            d["Menu_Uninstall"] = "Удалить";
            d["Header_Home"] = "HOME OF LINEAGE";
            d["Header_Nav_Forums"] = "Форумы";
            d["Header_Nav_Ranking"] = "Рейтинг";
            d["Header_Nav_Register"] = "Создать аккаунт";
            d["Header_Nav_PlayerPanel"] = "Панель игрока";
            d["Loading_Images"] = "Загрузка изображений карточек...";
            d["Loading_FilesList"] = "Загрузка списков файлов игр...";
            d["Loading_CheckingGames"] = "Проверка установленных игр...";
            d["Status_NoGames"] = "Нет доступных игр.";
            d["Status_ErrorLoad"] = "Ошибка загрузки списка игр.";
            d["Button_OK"] = "OK";
            d["Button_Yes"] = "Да";
            d["Button_No"] = "Нет";
            d["Button_KeepFiles"] = "Оставить файлы";
            d["Button_DeleteFiles"] = "Удалить файлы";
            d["Button_CloseAnyway"] = "Да, закрыть";
            d["Button_PlayWithoutUpdate"] = "Играть без обновления";
            d["Button_UpdateNow"] = "Обновить сейчас";
            d["Settings_GamePath"] = "Папка установки";
            d["Settings_Browse"] = "Обзор...";
            d["Settings_Save"] = "Сохранить";
            d["Title_Uninstall"] = "Удаление игры";
            // A translated template must keep the {n} placeholders of the English one. A dropped
            // {0} just omits the argument, while an added {1} makes Get(key, args) fail to format
            // and show the raw template.
            d["Msg_UninstallConfirm"] = "Вы действительно хотите удалить {0}? Файлы игры будут удалены.";

            _strings["ru"] = d;
        }

        /// <summary>
        /// Polish table, built the same way. Only buttons, menu entries, a few status texts and the
        /// uninstall texts are overridden; the rest stays English.
        /// </summary>
        private static void RegisterPl()
        {
            // Polish: Polski
            Dictionary<string, string> en = _strings["en"];
            var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var kv in en) d[kv.Key] = kv.Value;

            d["Button_Play"] = "Graj";
            d["Button_Install"] = "Instaluj";
            d["Button_Update"] = "Aktualizuj";
            d["Button_Cancel"] = "Anuluj";
            d["Button_Back"] = "Wybierz inną grę";
            d["Loading_Data"] = "Ładowanie danych...";
            d["Status_ChooseGame"] = "Wybierz grę.";
            d["Settings_Title"] = "Ustawienia";
            d["Settings_Close"] = "Zamknij";
            d["Menu_OpenFolder"] = "Otwórz folder";
            d["Menu_Repair"] = "Napraw";
            d["Menu_Uninstall"] = "Odinstaluj";
            d["Menu_ChangeGameLanguage"] = "Zmień język gry";
            d["Title_Uninstall"] = "Odinstaluj grę";
            d["Msg_UninstallConfirm"] = "Czy na pewno chcesz odinstalować {0}? Pliki gry zostaną usunięte.";

            _strings["pl"] = d;
        }

        /// <summary>
        /// Vietnamese table, built with the same copy-then-override pattern. Message templates
        /// other than the uninstall confirmation remain English.
        /// </summary>
        private static void RegisterVi()
        {
            // Vietnamese: Tiếng Việt
            Dictionary<string, string> en = _strings["en"];
            var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var kv in en) d[kv.Key] = kv.Value;

            d["Button_Play"] = "Chơi";
            d["Button_Install"] = "Cài đặt";
            d["Button_Update"] = "Cập nhật";
            d["Button_Cancel"] = "Hủy";
            d["Button_Back"] = "Chọn game khác";
            d["Loading_Data"] = "Đang tải dữ liệu...";
            d["Status_ChooseGame"] = "Chọn một game.";
            d["Settings_Title"] = "Cài đặt";
            d["Settings_Close"] = "Đóng";
            d["Menu_OpenFolder"] = "Mở thư mục";
            d["Menu_Repair"] = "Sửa chữa";
            d["Menu_Uninstall"] = "Gỡ cài đặt";
            d["Menu_ChangeGameLanguage"] = "Đổi ngôn ngữ game";
            d["Title_Uninstall"] = "Gỡ cài đặt game";
            d["Msg_UninstallConfirm"] = "Bạn có chắc muốn gỡ cài đặt {0}? Tệp game sẽ bị xóa.";

            // Registered under "vi", so DetectOsLanguage can pick it from a Vietnamese UI culture,
            // whose two-letter name is "vi".
            _strings["vi"] = d;
        }

        private static void RegisterZh()
        {
            // Chinese (Simplified): 中文
            Dictionary<string, string> en = _strings["en"];
            var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var kv in en) d[kv.Key] = kv.Value;

            d["Header_Home"] = "HOME OF LINEAGE";
            d["Header_Nav_Forums"] = "论坛";
            d["Header_Nav_Ranking"] = "排行榜";
            d["Header_Nav_Register"] = "创建账号";
            d["Header_Nav_PlayerPanel"] = "玩家中心";
            d["Loading_Data"] = "正在加载数据...";
            d["Loading_Images"] = "正在加载卡片图片...";
            d["Loading_FilesList"] = "正在下载游戏文件列表...";
            d["Loading_CheckingGames"] = "正在检查已安装游戏...";
            d["Status_ChooseGame"] = "请选择一个游戏。";
            d["Status_NoGames"] = "目前没有可用游戏。";
            d["Status_ErrorLoad"] = "加载游戏列表失败。";
            d["Button_Play"] = "开始游戏";
            d["Button_Install"] = "安装";
            d["Button_Update"] = "更新";
            d["Button_Cancel"] = "取消";
            d["Button_Back"] = "选择其他游戏";
            d["Button_OK"] = "确定";
            d["Button_Yes"] = "是";
            d["Button_No"] = "否";
            d["Button_KeepFiles"] = "保留文件";
            d["Button_DeleteFiles"] = "删除文件";
            d["Button_CloseAnyway"] = "仍要关闭";
            d["Button_PlayWithoutUpdate"] = "暂不更新，直接开始";
            d["Button_UpdateNow"] = "立即更新";
            d["Progress_Verifying"] = "校验中...";
            d["Progress_DownloadingList"] = "正在下载列表...";
            d["Progress_VerifyingFile"] = "校验";
            d["Progress_Downloading"] = "下载中";
            d["Progress_Complete"] = "完成";
            d["Title_Error"] = "错误";
            d["Title_Update"] = "更新";
            d["Title_GameUpdateChoice"] = "有可用更新";
            d["Title_CloseGameForUpdate"] = "关闭游戏";
            d["Title_InstallCanceled"] = "安装已取消";
            d["Title_CloseLauncher"] = "关闭启动器";
            d["Title_Notice"] = "提示";
            d["Msg_ErrorDownloadGames"] = "下载游戏列表失败：\n{0}";
            d["Msg_Error"] = "错误：{0}";
            d["Msg_ErrorStartGame"] = "启动游戏失败：\n{0}";
            d["Msg_GameFileNotFound"] = "找不到游戏文件：\n{0}";
            d["Msg_InstallCancelQuestion"] = "是否删除 {0} 的部分下载文件？";
            d["Msg_CannotDeleteFiles"] = "无法删除文件：\n{0}";
            d["Msg_CloseWithDownload"] = "安装或更新正在进行，确定要关闭并中断吗？";
            d["Msg_UpdateLauncherError"] = "完成启动器更新时出错：\n{0}";
            d["Msg_UpdateAvailable"] = "有新版本启动器可用，是否立即更新？";
            d["Msg_GameUpdateOrPlay"] = "{0} 有可用更新。要立即更新，还是启动已安装版本稍后再更新？";
            d["Msg_CloseGameForUpdate"] = "要更新或修复文件，需要先关闭正在运行的游戏。本启动器管理的所有游戏进程将被结束。是否继续？";
            d["Msg_CouldNotCloseGame"] = "无法关闭游戏：\n{0}";
            d["Msg_UpdateDownloadError"] = "下载更新失败：\n{0}";
            d["Msg_ErrorDownloadXml"] = "下载 files.xml 失败：{0}";
            d["Game_ThisGame"] = "此游戏";
            d["InstallForm_Title"] = "GalriVan 安装";
            d["Install_Subtitle"] = "Shard 服务器客户端管理器";
            d["Install_InstallTo"] = "安装到：";
            d["Install_Browse"] = "浏览...";
            d["Install_DesktopShortcut"] = "创建桌面快捷方式";
            d["Install_StartMenuShortcut"] = "创建开始菜单快捷方式";
            d["Install_Required"] = "需要：约 {0} MB";
            d["Install_Available"] = "可用：{0} MB";
            d["Install_RequiredAvailable"] = "需要：约 {0} MB | 可用：{1} MB";
            d["Install_Terms"] = "安装即表示您同意服务条款";
            d["Install_TermsLink"] = "服务条款";
            d["Install_ButtonInstall"] = "安装";
            d["Install_ButtonCancel"] = "取消";
            d["Install_Installing"] = "正在安装...";
            d["Install_CopyingFiles"] = "正在复制文件...";
            d["Install_Complete"] = "安装完成";
            d["Install_SuccessMessage"] = "GalriVan 安装成功。";
            d["Install_StartLauncher"] = "启动 GalriVan";
            d["Install_ButtonFinish"] = "完成";
            d["Msg_InstallError"] = "安装过程中出错：\n{0}";
            d["Msg_SelectFolder"] = "请选择安装文件夹";
            d["Settings_Title"] = "设置";
            d["Settings_GamePath"] = "安装文件夹";
            d["Settings_Browse"] = "浏览...";
            d["Settings_Save"] = "保存";
            d["Settings_Close"] = "关闭";
            d["GameInstall_Title"] = "将游戏安装到哪里？";
            d["GameInstall_Description"] = "选择 {0} 的安装文件夹。建议与启动器位于同一位置。";
            d["Msg_InstallLocationConfirm"] = "游戏 {0} 将安装到：\n\n{1}\n\n是否继续？";
            d["Button_Continue"] = "继续";
            d["Msg_NotEnoughSpace"] = "磁盘空间不足。\n需要：{0} MB。\n可用：{1} MB。";
            d["Menu_OpenFolder"] = "打开文件夹";
            d["Menu_Repair"] = "修复";
            d["Menu_Uninstall"] = "卸载";
            d["Title_Uninstall"] = "卸载游戏";
            d["Msg_UninstallConfirm"] = "确定要卸载 {0} 吗？游戏文件将被删除。";

            _strings["zh"] = d;
        }

        private static void RegisterKo()
        {
            // Korean: 한국어
            Dictionary<string, string> en = _strings["en"];
            var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var kv in en) d[kv.Key] = kv.Value;

            d["Header_Home"] = "HOME OF LINEAGE";
            d["Header_Nav_Forums"] = "포럼";
            d["Header_Nav_Ranking"] = "랭킹";
            d["Header_Nav_Register"] = "계정 만들기";
            d["Header_Nav_PlayerPanel"] = "플레이어 패널";
            d["Loading_Data"] = "데이터를 불러오는 중...";
            d["Loading_Images"] = "카드 이미지를 불러오는 중...";
            d["Loading_FilesList"] = "게임 파일 목록을 다운로드하는 중...";
            d["Loading_CheckingGames"] = "설치된 게임을 확인하는 중...";
            d["Status_ChooseGame"] = "게임을 선택하세요.";
            d["Status_NoGames"] = "현재 이용 가능한 게임이 없습니다.";
            d["Status_ErrorLoad"] = "게임 목록을 불러오지 못했습니다.";
            d["Button_Play"] = "플레이";
            d["Button_Install"] = "설치";
            d["Button_Update"] = "업데이트";
            d["Button_Cancel"] = "취소";
            d["Button_Back"] = "다른 게임 선택";
            d["Button_OK"] = "확인";
            d["Button_Yes"] = "예";
            d["Button_No"] = "아니오";
            d["Button_KeepFiles"] = "파일 유지";
            d["Button_DeleteFiles"] = "파일 삭제";
            d["Button_CloseAnyway"] = "예, 닫기";
            d["Button_PlayWithoutUpdate"] = "업데이트 없이 플레이";
            d["Button_UpdateNow"] = "지금 업데이트";
            d["Progress_Verifying"] = "확인 중...";
            d["Progress_DownloadingList"] = "목록 다운로드 중...";
            d["Progress_VerifyingFile"] = "확인";
            d["Progress_Downloading"] = "다운로드 중";
            d["Progress_Complete"] = "완료";
            d["Title_Error"] = "오류";
            d["Title_Update"] = "업데이트";
            d["Title_GameUpdateChoice"] = "업데이트 있음";
            d["Title_CloseGameForUpdate"] = "게임 종료";
            d["Title_InstallCanceled"] = "설치 취소됨";
            d["Title_CloseLauncher"] = "런처 닫기";
            d["Title_Notice"] = "알림";
            d["Msg_ErrorDownloadGames"] = "게임 목록을 다운로드하지 못했습니다:\n{0}";
            d["Msg_Error"] = "오류: {0}";
            d["Msg_ErrorStartGame"] = "게임을 시작하지 못했습니다:\n{0}";
            d["Msg_GameFileNotFound"] = "게임 파일을 찾을 수 없습니다:\n{0}";
            d["Msg_InstallCancelQuestion"] = "{0}의 부분 다운로드 파일을 삭제하시겠습니까?";
            d["Msg_CannotDeleteFiles"] = "파일을 삭제할 수 없습니다:\n{0}";
            d["Msg_CloseWithDownload"] = "설치 또는 업데이트가 진행 중입니다. 정말 닫고 중단하시겠습니까?";
            d["Msg_UpdateLauncherError"] = "런처 업데이트를 완료하지 못했습니다:\n{0}";
            d["Msg_UpdateAvailable"] = "새 런처 버전이 있습니다. 지금 업데이트하시겠습니까?";
            d["Msg_GameUpdateOrPlay"] = "{0}에 업데이트가 있습니다. 지금 업데이트하시겠습니까, 아니면 설치된 버전으로 실행한 뒤 나중에 업데이트하시겠습니까?";
            d["Msg_CloseGameForUpdate"] = "파일을 업데이트하거나 복구하려면 실행 중인 게임을 종료해야 합니다. 이 런처에서 관리하는 모든 게임 프로세스가 종료됩니다. 계속하시겠습니까?";
            d["Msg_CouldNotCloseGame"] = "게임을 종료할 수 없습니다:\n{0}";
            d["Msg_UpdateDownloadError"] = "업데이트 다운로드 오류:\n{0}";
            d["Msg_ErrorDownloadXml"] = "files.xml 다운로드 오류: {0}";
            d["Game_ThisGame"] = "이 게임";
            d["InstallForm_Title"] = "GalriVan 설치";
            d["Install_Subtitle"] = "Shard 서버용 클라이언트 관리자";
            d["Install_InstallTo"] = "설치 위치:";
            d["Install_Browse"] = "찾아보기...";
            d["Install_DesktopShortcut"] = "바탕 화면 바로가기 만들기";
            d["Install_StartMenuShortcut"] = "시작 메뉴 바로가기 만들기";
            d["Install_Required"] = "필요: 약 {0} MB";
            d["Install_Available"] = "가용: {0} MB";
            d["Install_RequiredAvailable"] = "필요: 약 {0} MB | 가용: {1} MB";
            d["Install_Terms"] = "설치 시 이용약관에 동의합니다";
            d["Install_TermsLink"] = "이용약관";
            d["Install_ButtonInstall"] = "설치";
            d["Install_ButtonCancel"] = "취소";
            d["Install_Installing"] = "설치 중...";
            d["Install_CopyingFiles"] = "파일 복사 중...";
            d["Install_Complete"] = "설치 완료";
            d["Install_SuccessMessage"] = "Shard Launcher가 성공적으로 설치되었습니다.";
            d["Install_StartLauncher"] = "GalriVan 실행";
            d["Install_ButtonFinish"] = "완료";
            d["Msg_InstallError"] = "설치 중 오류:\n{0}";
            d["Msg_SelectFolder"] = "설치 폴더를 선택하세요";
            d["Settings_Title"] = "설정";
            d["Settings_GamePath"] = "설치 폴더";
            d["Settings_Browse"] = "찾아보기...";
            d["Settings_Save"] = "저장";
            d["Settings_Close"] = "닫기";
            d["GameInstall_Title"] = "게임을 어디에 설치할까요?";
            d["GameInstall_Description"] = "{0}을(를) 설치할 폴더를 선택하세요. 런처와 같은 위치의 폴더를 권장합니다.";
            d["Msg_InstallLocationConfirm"] = "게임 {0}이(가) 다음 위치에 설치됩니다:\n\n{1}\n\n계속하시겠습니까?";
            d["Button_Continue"] = "계속";
            d["Msg_NotEnoughSpace"] = "디스크 공간이 부족합니다.\n필요: {0} MB.\n가용: {1} MB.";
            d["Menu_OpenFolder"] = "폴더 열기";
            d["Menu_Repair"] = "복구";
            d["Menu_Uninstall"] = "제거";
            d["Title_Uninstall"] = "게임 제거";
            d["Msg_UninstallConfirm"] = "정말 {0}을(를) 제거하시겠습니까? 게임 파일이 삭제됩니다.";

            _strings["ko"] = d;
        }

        #endregion
    }
}
