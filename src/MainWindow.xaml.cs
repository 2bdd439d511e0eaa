/*
 * Runs the launcher's main window. It keeps a list of accounts and a server IP, saves them to
 * accounts.json and appSettings.json, and starts the game tools. On login, the chosen account's
 * own Dalamud.ini is copied over the active one, or, if it has none, the active ini's command line
 * is rewritten from the username, password and server IP. The account's script is then copied into
 * place as the default script, and ashita-cli is started elevated. Other buttons patch the game
 * install from a zip, start the gamepad tool, reset an account's script, and open modal windows
 * for downloads, plugins and graphics.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;

namespace FFXILauncher
{
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Anchored to the executable's folder through BaseDirectory, unlike accounts.json and
        /// appSettings.json, which are bare relative names and so resolve against the current
        /// working directory.
        /// </summary>
        private string UserScriptsFolderPath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UserScripts");
        /// <summary>
        /// The setter raises no PropertyChanged, so replacing this collection does not refresh
        /// bindings; the constructor points the combo box at the new collection by hand.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<Account> Accounts { get; set; } = new System.Collections.ObjectModel.ObservableCollection<Account>();

        /// <summary>
        /// Default used until appSettings.json supplies a non-empty ServerIp.
        /// </summary>
        private string _serverIp = "203.0.113.10";
        public string ServerIp
        {
            get => _serverIp;
            // Notifies only on a real change, so assigning the same IP again, as the second
            // settings load does, raises nothing.
            set
            {
                if (_serverIp != value)
                {
                    _serverIp = value;
                    OnPropertyChanged(nameof(ServerIp));
                }
            }
        }
        /// <summary>
        /// Only carried through appSettings.json: a non-empty saved value is loaded and written
        /// back on every save. It raises no change notification.
        /// </summary>
        public string DatVersion { get; set; } = string.Empty;
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public MainWindow()
        {
            InitializeComponent();
            this.DataContext = this;
            // Runs before the master ini and the per-user inis are created, which are written into
            // these folders.
            ConfigHelper.EnsureUserConfigFoldersExist();
            // The master ini is made before the accounts are loaded, since their missing inis are copied from it.
            ConfigHelper.CreateMasterDalamudIniIfNeeded(MasterDalamudIniPath, DalamudIniPath);
            // The callback receives each account's name, username and password and writes a
            // per-user Dalamud.ini. It reads ServerIp when it runs, so the saved IP is loaded
            // first; with no accounts yet, this selects none.
            LoadAppSettings();
            // Accounts is replaced after DataContext was set. Each account's callback builds its
            // ini with the ServerIp already loaded by the call above.
            Accounts = AccountManager.LoadAccounts("accounts.json", (accountName, username, password) =>
                ConfigHelper.CreateUserIniFile(MasterDalamudIniPath, UserInisFolderPath, accountName, username, password, ServerIp));
            // Set directly because the Accounts property raises no change notification for the new
            // collection.
            AccountComboBox.ItemsSource = Accounts;
            // Second load: now that the collection is filled, the last-used account name can be
            // matched and selected. The ServerIp and DatVersion it assigns are the same values as
            // before.
            LoadAppSettings();
            // Mirrors the loaded IP into the text box, which the save button later reads back.
            if (!string.IsNullOrEmpty(ServerIp))
            {
                ServerIpTextBox.Text = ServerIp;
            }
            Closing += MainWindow_Closing;
        }

        /// <summary>
        /// Starts ashita-cli elevated after checking that both the executable and the active
        /// Dalamud.ini exist. Either missing file, or any launch failure, ends in a message box
        /// instead of an exception.
        /// </summary>
        private void RunAshitaCli()
        {
            try
            {
                string ashitaCliPath = System.IO.Path.Combine(AshitaPath, "ashita-cli.exe");
                if (!File.Exists(ashitaCliPath))
                {
                    MessageBox.Show("Could not find ashita-cli at: " + ashitaCliPath, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                string dalamudToUse = DalamudIniPath;
                if (string.IsNullOrEmpty(dalamudToUse) || !File.Exists(dalamudToUse))
                {
                    MessageBox.Show("Could not find active Dalamud.ini at: " + dalamudToUse, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                // Verb "runas" takes effect only with UseShellExecute true and brings up the
                // elevation prompt. The ini is passed as a bare file name, with AshitaPath as the
                // working directory, while the existence check above used the full DalamudIniPath.
                ProcessStartInfo psi = new ProcessStartInfo
                {
                    FileName = ashitaCliPath,
                    WorkingDirectory = AshitaPath,
                    Arguments = "Dalamud.ini",
                    UseShellExecute = true,
                    Verb = "runas"
                };

                // If the user declines elevation, Process.Start throws, and the catch below
                // reports it.
                Process.Start(psi);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error launching Ashita CLI: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = this;
        }

        private void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // DragMove throws when the left button is no longer down by the time it runs; that
                // exception is swallowed so a quick click cannot crash the window.
                try { DragMove(); } catch { }
            }
        }

        private void MinimizeButton_Click(object sender, RoutedEventArgs e) => this.WindowState = WindowState.Minimized;
        private void CloseButton_Click(object sender, RoutedEventArgs e) => Close();

        /// <summary>
        /// The trimmed IP is saved at once. Per-user inis that already exist keep the IP they were
        /// created with; only inis created later and the fallback command line in UpdateDalamudIni
        /// pick up the new value.
        /// </summary>
        private void SaveServerIpButton_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(ServerIpTextBox.Text))
            {
                ServerIp = ServerIpTextBox.Text.Trim();
                SaveAppSettings();
                MessageBox.Show("Server IP saved: " + ServerIp, "Saved", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                MessageBox.Show("Please enter a valid server IP.", "Invalid", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void AddAccount_Click(object sender, RoutedEventArgs e)
        {
            // The current collection is handed to the dialog as ExistingAccounts, and its accepted
            // values are copied into a new Account below.
            var addWin = new AddAccountWindow { Owner = this, ExistingAccounts = Accounts };
            if (addWin.ShowDialog() == true)
            {
                Account newAcc = new Account
                {
                    AccountName = addWin.AccountName,
                    Username = addWin.Username,
                    Password = addWin.Password
                };
                // Failure to create the ini is swallowed, so the account is still added with no
                // IniFilePath; login then falls back to rewriting the active ini's command line.
                try
                {
                    // Always generate a new Dalamud.ini file for the user and store its full path in IniFilePath.
                    newAcc.IniFilePath = ConfigHelper.CreateUserIniFile(MasterDalamudIniPath, UserInisFolderPath, newAcc.AccountName, newAcc.Username, newAcc.Password, ServerIp);
                }
                catch { }
                Accounts.Add(newAcc);
                // Accounts are written to disk after every add, not only on close.
                SaveAccounts();
            }
        }

        private void DeleteAccount_Click(object sender, RoutedEventArgs e)
        {
            if (AccountComboBox.SelectedItem is Account acc)
            {
                if (MessageBox.Show($"Delete account '{acc.AccountName}'?", "Confirm", MessageBoxButton.YesNo, MessageBoxImage.Warning)
                    == MessageBoxResult.Yes)
                {
                    // Only the list entry is removed and saved; this code leaves the account's ini
                    // file and script untouched.
                    Accounts.Remove(acc);
                    SaveAccounts();
                }
            }
            else
            {
                MessageBox.Show("Please select an account to delete.", "No Selection", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Saves both files on close, covering an IP typed in the box but not yet saved only if
        /// ServerIp was already set from it.
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            SaveAppSettings();
            SaveAccounts();
        }

        // Helper properties for paths
        private string InstallRoot => ConfigHelper.GetInstallRoot();
        /// <summary>
        /// These paths are recomputed through ConfigHelper on every access, so every caller sees
        /// the current install location.
        /// </summary>
        private string AshitaPath => ConfigHelper.GetAshitaPath();
        private string DalamudIniPath => ConfigHelper.GetDalamudIniPath(AshitaPath);
        private string AddonsFolderPath => ConfigHelper.GetAddonsFolderPath(AshitaPath);
        private string PluginsFolderPath => ConfigHelper.GetPluginsFolderPath(AshitaPath);
        private string DefaultTxtPath => ConfigHelper.GetDefaultTxtPath(AshitaPath);
        private string MasterDalamudIniPath => ConfigHelper.GetMasterDalamudIniPath(AshitaPath);
        private string UserInisFolderPath => ConfigHelper.GetUserInisFolderPath();

        /// <summary>
        /// Login order matters: the active ini and the default script must both be in place before
        /// RunAshitaCli starts the process that reads them.
        /// </summary>
        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            Account selected = AccountComboBox.SelectedItem as Account;
            if (selected != null)
            {
                string username = selected.Username;
                string password = selected.Password;
                // Both credentials must be non-empty; otherwise nothing is copied and nothing is
                // launched.
                if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
                {
                    MessageBox.Show("The selected account does not have valid username and password.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                // The account's own ini wins when its recorded path still exists. Otherwise, for
                // example after the ini creation in AddAccount_Click failed, the active ini's
                // command line is rewritten instead.
                if (!string.IsNullOrEmpty(selected.IniFilePath) && File.Exists(selected.IniFilePath))
                {
                    ConfigHelper.CopyUserIniToActive(selected.IniFilePath, DalamudIniPath);
                }
                else
                {
                    // A failure here only shows a message and does not stop the login;
                    // RunAshitaCli then checks the ini on its own.
                    UpdateDalamudIni(username, password, ServerIp);
                }
                ConfigHelper.CopyUserScriptToActive(UserScriptsFolderPath, DefaultTxtPath, selected.AccountName);
                RunAshitaCli();
            }
            else
            {
                MessageBox.Show("Please select an account to log in.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void btnCreateLogin_Click(object sender, RoutedEventArgs e)
        {
            // pol.exe is taken from the bootloader folder under AshitaPath, not from the
            // PlayOnline folder found in the registry.
            string polPath = Path.Combine(ConfigHelper.GetAshitaPath(), "bootloader", "pol.exe");

            try
            {
                var psi = new ProcessStartInfo
                {
                    FileName = polPath,
                    UseShellExecute = true
                };
                // ArgumentList passes each entry as its own argument. A null ServerIp becomes an
                // empty argument, so "--server" is always followed by a value.
                psi.ArgumentList.Add("--server");
                psi.ArgumentList.Add(ServerIp ?? string.Empty);

                Process.Start(psi);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error running Ashita CLI: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Rewrites only the "command" value of the active Dalamud.ini. A missing file or any error
        /// is reported, not thrown.
        /// </summary>
        private void UpdateDalamudIni(string username, string password, string serverIp)
        {
            try
            {
                // The same Dalamud.ini that RunAshitaCli launches with.
                string filePath = DalamudIniPath;
                if (!File.Exists(filePath))
                {
                    MessageBox.Show($"The file {filePath} does not exist.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                string command = $"--server {serverIp} --user {username} --password {password}";
                IniFileHelper.UpdateIniValue(filePath, "command", command);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error updating Dalamud.ini: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void SaveAccounts() => AccountManager.SaveAccounts("accounts.json", Accounts);

        /// <summary>
        /// Every failure, whether a missing file, bad JSON or an unreadable file, is swallowed and
        /// the current values stay. Only non-empty saved values override them.
        /// </summary>
        private void LoadAppSettings()
        {
            try
            {
                string settingsFile = "appSettings.json";
                if (File.Exists(settingsFile))
                {
                    string json = File.ReadAllText(settingsFile);
                    var settings = JsonSerializer.Deserialize<AppSettings>(json);
                    if (settings != null)
                    {
                        if (!string.IsNullOrEmpty(settings.LastUsedAccountName))
                        {
                            // The saved name is matched exactly against AccountName. On the first
                            // constructor call the collection is still empty, so nothing is
                            // selected.
                            var acc = Accounts.FirstOrDefault(a => a.AccountName == settings.LastUsedAccountName);
                            if (acc != null)
                                AccountComboBox.SelectedItem = acc;
                        }
                        if (!string.IsNullOrEmpty(settings.ServerIp))
                            ServerIp = settings.ServerIp;
                        if (!string.IsNullOrEmpty(settings.DatVersion))
                            DatVersion = settings.DatVersion;
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Writes the whole settings object every time. With no account selected, an empty name is
        /// stored, which LoadAppSettings later ignores. Write errors are swallowed.
        /// </summary>
        private void SaveAppSettings()
        {
            try
            {
                string settingsFile = "appSettings.json";
                var selected = AccountComboBox.SelectedItem as Account;
                var settings = new AppSettings
                {
                    LastUsedAccountName = selected?.AccountName ?? string.Empty,
                    ServerIp = this.ServerIp ?? string.Empty,
                    DatVersion = this.DatVersion ?? string.Empty
                };
                string json = JsonSerializer.Serialize(settings);
                File.WriteAllText(settingsFile, json);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Persisting on each selection change keeps the last-used account on disk even if the
        /// window is not closed normally.
        /// </summary>
        private void AccountComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SaveAppSettings();
        }

        private void DownloadDatFilesButton_Click(object sender, RoutedEventArgs e)
        {
            DownloadProgressWindow progressWindow = new DownloadProgressWindow();
            progressWindow.Owner = this;
            progressWindow.ShowDialog();
        }

        private void OpenPlugins_Click(object sender, RoutedEventArgs e)
        {
            // Both settings windows need at least one account. The selected account may still be
            // null here when nothing is picked, and it is passed on as is.
            if (Accounts == null || Accounts.Count == 0)
            {
                MessageBox.Show("No users/accounts exist. Please add an account first.", "No Users", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Get the currently selected account from the dropdown
            Account selectedAccount = AccountComboBox.SelectedItem as Account;

            // Create the window and pass both Accounts and selectedAccount
            PluginManagementWindow pmWin = new PluginManagementWindow(Accounts, selectedAccount);
            pmWin.ShowDialog();
        }

        private void OpenGameGraphics_Click(object sender, RoutedEventArgs e)
        {
            if (Accounts == null || Accounts.Count == 0)
            {
                MessageBox.Show("No users/accounts exist. Please add an account first.", "No Users", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            Account selectedAccount = AccountComboBox.SelectedItem as Account;
            GameGraphicsWindow ggWin = new GameGraphicsWindow(Accounts, selectedAccount);
            ggWin.ShowDialog();
        }

        private void OpenGameGraphicsWindow_Click(object sender, RoutedEventArgs e)
        {
            // Second handler that shares the same behavior as OpenGameGraphics_Click.
            OpenGameGraphics_Click(sender, e);
        }

        /// <summary>
        /// Patches the game install in a fixed order: both registry folders must be found first,
        /// then the zip is extracted over the game folder, then ROM\0\0.dat is deleted, and only
        /// then is pol.exe offered. A failed extraction only shows a message and the steps
        /// continue. A failed delete stops before pol.exe is offered.
        /// </summary>
        private void FixFinalFantasyXI(string zipFilePath)
        {
            // Both lookups read named values under this one key, in the 32-bit registry view
            // opened by GetInstallFolderFromRegistry.
            string registryKeyPath = @"SOFTWARE\WOW6432Node\PlayOnlineUS\InstallFolder";

            // Get the FFXI install folder from the registry.
            string ffxiInstallFolder = GetInstallFolderFromRegistry(registryKeyPath, @"0001");
            // Get the PlayOnlineInstall folder from the registry.
            string playOnlineInstallFolder = GetInstallFolderFromRegistry(registryKeyPath, @"1000");

            if (string.IsNullOrEmpty(ffxiInstallFolder))
            {
                MessageBox.Show("Could not find the FFXI install folder in the registry.");
                return;
            }

            if (string.IsNullOrEmpty(playOnlineInstallFolder))
            {
                MessageBox.Show("Could not find pol.exe folder path in the registry.");
                return;
            }

            ExtractZipFile(zipFilePath, ffxiInstallFolder);

            // Delete the file 'ROM\0\0.dat' if it exists.
            string datFilePath = System.IO.Path.Combine(ffxiInstallFolder, "ROM", "0", "0.dat");
            if (File.Exists(datFilePath))
            {
                try
                {
                    File.Delete(datFilePath);
                    MessageBox.Show("File 'ROM\\0\\0.dat' deleted successfully.");
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error deleting file: " + ex.Message);
                    return;
                }
            }
            else
            {
                // A missing 0.dat is only reported; the method still goes on to offer pol.exe.
                MessageBox.Show("File 'ROM\\0\\0.dat' not found.");
            }

            string polExePath = System.IO.Path.Combine(playOnlineInstallFolder, "pol.exe");
            if (File.Exists(polExePath))
            {
                // pol.exe comes from the PlayOnline folder (value "1000"), not the game folder,
                // and is started only if the user answers Yes.
                if (MessageBox.Show("Do you want to run PlayOnline (pol.exe) to check files?",
                    "Run PlayOnline", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    try
                    {
                        RunPolExe(polExePath);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Error launching pol.exe: " + ex.Message);
                    }
                }
            }
            else
            {
                MessageBox.Show("pol.exe not found at path: " + polExePath);
            }
        }

        /// <summary>
        /// Catches its own launch errors, so the try/catch around its call in FixFinalFantasyXI
        /// never sees them.
        /// </summary>
        private void RunPolExe(string polExePath)
        {
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo
                {
                    FileName = $"\"{polExePath}\"",
                    UseShellExecute = true,
                    Verb = "runas"  // Runs as administrator to avoid permissions issues.
                };
                Process.Start(psi);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error launching pol.exe: " + ex.Message);
            }
        }

        /// <summary>
        /// Starts the gamepad configuration tool from the game folder found in the registry. It
        /// refuses while any process named "pol" is running and reports, rather than throws, a
        /// missing folder or executable.
        /// </summary>
        private void RunFFXiPadConfig()
        {
            string registryKeyPath = @"SOFTWARE\WOW6432Node\PlayOnlineUS\InstallFolder";
            // Get the FFXI install folder from the registry.
            string ffxiInstallFolder = GetInstallFolderFromRegistry(registryKeyPath, @"0001");

            if (string.IsNullOrEmpty(ffxiInstallFolder))
            {
                MessageBox.Show("Could not find the FFXI install folder in the registry.");
                return;
            }

            // Check if Ashita (process "pol") is running.
            if (Process.GetProcessesByName("pol").Any())
            {
                MessageBox.Show("Ashita (pol.exe) is already running.", "Info", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // Build the full path to FFXiPadConfig.exe in the ToolsUS subfolder.
            string padConfigExePath = System.IO.Path.Combine(ffxiInstallFolder, @"ToolsUS\FFXiPadConfig.exe");

            // Ensure the file exists.
            if (File.Exists(padConfigExePath))
            {
                try
                {
                    RunFFXiPadConfigExe(padConfigExePath);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error launching FFXiPadConfig.exe: " + ex.Message);
                }
            }
            else
            {
                MessageBox.Show("FFXiPadConfig.exe not found at path: " + padConfigExePath);
            }
        }

        /// <summary>
        /// Like RunPolExe: the quoted path is launched elevated, and errors are shown here rather
        /// than passed to the caller.
        /// </summary>
        private void RunFFXiPadConfigExe(string padConfigExePath)
        {
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo
                {
                    FileName = $"\"{padConfigExePath}\"",
                    UseShellExecute = true,
                    Verb = "runas"  // Run with elevated privileges if needed.
                };
                Process.Start(psi);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error launching FFXiPadConfig.exe: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns null when the key or the value is missing, when the value is not a string, or
        /// when any exception occurs. Callers treat null or empty as "not found".
        /// </summary>
        private string GetInstallFolderFromRegistry(string registryKeyPath, string registryValueName)
        {
            try
            {
                // Registry32 opens the 32-bit view of HKLM. A using block accepts a null key, so a
                // missing subkey reaches the null check instead of throwing.
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                using (RegistryKey key = baseKey.OpenSubKey(registryKeyPath))
                {
                    if (key != null)
                    {
                        return key.GetValue(registryValueName) as string;
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Creates the target folder if needed and extracts into it. overwriteFiles replaces files
        /// that already exist. Errors are shown, not rethrown, so the caller carries on after a
        /// failed extraction.
        /// </summary>
        private void ExtractZipFile(string zipFile, string extractTo)
        {
            try
            {
                if (!Directory.Exists(extractTo))
                {
                    Directory.CreateDirectory(extractTo);
                }

                ZipFile.ExtractToDirectory(zipFile, extractTo, overwriteFiles: true);
                MessageBox.Show("Files have been extracted and replaced.");
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred while extracting the ZIP file: " + ex.Message);
            }
        }

        private void OpenInstallProgressWindow(string repoUrl, string targetFolder)
        {
            // Use the existing InstallProgressWindow to show progress and perform the install.
            InstallProgressWindow installWin = new InstallProgressWindow(repoUrl, targetFolder, isFile: false);
            // ShowDialog blocks until the install window closes. The sibling method below differs
            // only in passing isFile true.
            installWin.ShowDialog();
        }

        private void OpenInstallProgressWindowForFile(string fileUrl, string targetFolder)
        {
            // Downloads a single file to targetFolder.
            InstallProgressWindow installWin = new InstallProgressWindow(fileUrl, targetFolder, isFile: true);
            installWin.ShowDialog();
        }

        private void btnFixFFXI_Click(object sender, RoutedEventArgs e)
        {
            // Built by string concatenation, so the zip is expected at Launcher\FFXI-Patch.zip
            // directly under InstallRoot.
            string zipFilePath = InstallRoot + @"\Launcher\FFXI-Patch.zip";
            FixFinalFantasyXI(zipFilePath);
        }

        private void btnGamePadTool_Click(object sender, RoutedEventArgs e)
        {
            RunFFXiPadConfig();
        }

        /// <summary>
        /// Overwrites the selected account's script with a header made only of '#' comment lines,
        /// so the next login copies a script that runs no commands. With no account selected,
        /// nothing happens and no message is shown.
        /// </summary>
        private void btnResetGameSettings_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Account selectedAccount = AccountComboBox.SelectedItem as Account;
                if (selectedAccount != null)
                {
                    // The account's own script, default_<AccountName>.txt, which login copies into place.
                    string userScriptPath = Path.Combine(UserScriptsFolderPath, "default_" + selectedAccount.AccountName + ".txt");
                    string emptyContent =
                    "##########################################################################\n" +
                    "#\n" +
                    "# Ashita v4 Default Script\n" +
                    "#\n" +
                    "# This script is executed at the start of the game to allow for the user\n" +
                    "# to configure their game instance automatically. Use this script to load\n" +
                    "# plugins, addons or adjust different settings as you see fit.\n" +
                    "#\n" +
                    "# File Syntax:\n" +
                    "#\n" +
                    "#  - Comments start with '#'.\n" +
                    "#  - Commands start with '/'.\n" +
                    "#\n" +
                    "##########################################################################\n";
                    // If UserScripts does not exist, this throws DirectoryNotFoundException, which
                    // the catch below reports. The confirmation names the account by Username,
                    // while the file name uses AccountName.
                    File.WriteAllText(userScriptPath, emptyContent);
                    MessageBox.Show("Default script reset for " + selectedAccount.Username + ".", "Reset Game Settings", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to reset game settings: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
