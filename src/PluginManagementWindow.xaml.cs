/*
 * Lets the user choose which plugins and addons an account's user script loads. Selecting an
 * account first creates a default script if none exists. It then reads the script's load lines and
 * lists the installed plugins and addons from the install folders. These are merged into checkbox
 * panels, with the script's entries ticked. Saving writes the ticked names of both panels back to
 * the script through ConfigHelper.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace FFXILauncher
{
public partial class PluginManagementWindow : Window
{
    public PluginManagementWindow(ObservableCollection<Account> accounts, Account? selectedAccount)
    {
        InitializeComponent();
        AccountComboBox.ItemsSource = accounts;
        AccountComboBox.SelectedItem = selectedAccount ?? accounts.FirstOrDefault();
    }

    private static string GetUserScriptPath(Account account)
    {
        // One script per account, named after the account, for example "default_Main.txt" for
        // account "Main".
        return Path.Combine(ConfigHelper.GetUserScriptsFolderPath(), $"default_{account.AccountName}.txt");
    }

    private void AccountComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (AccountComboBox.SelectedItem is not Account account)
            return;
        try
        {
            string userScriptPath = GetUserScriptPath(account);
            // Creating the default first lets ReadUserScriptLoads always read an existing file.
            if (!File.Exists(userScriptPath))
                ConfigHelper.CreateDefaultUserScript(ConfigHelper.GetUserScriptsFolderPath(), account.AccountName);
            var (plugins, addons) = ConfigHelper.ReadUserScriptLoads(userScriptPath);

            string ashitaPath = ConfigHelper.GetAshitaPath();
            string pluginsFolder = ConfigHelper.GetPluginsFolderPath(ashitaPath);
            string addonsFolder = ConfigHelper.GetAddonsFolderPath(ashitaPath);
            // Plugins are the .dll files of the plugins folder, named without extension
            // ("Minimap.dll" gives "Minimap"). Addons are the subfolder names of the addons
            // folder. A missing folder contributes nothing, so only the script's names are listed.
            var installedPlugins = Directory.Exists(pluginsFolder)
                ? Directory.GetFiles(pluginsFolder, "*.dll").Select(Path.GetFileNameWithoutExtension)
                : Enumerable.Empty<string?>();
            var installedAddons = Directory.Exists(addonsFolder)
                ? Directory.GetDirectories(addonsFolder).Select(Path.GetFileName)
                : Enumerable.Empty<string?>();

            FillPanel(PluginsPanel, plugins, installedPlugins);
            FillPanel(AddonsPanel, addons, installedAddons);
        }
        catch (Exception ex)
        {
            MessageBox.Show("Error reading the user script: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    // Lists the loaded names first, in script order, then the installed ones; the loaded ones are checked.
    private static void FillPanel(Panel panel, List<string> loaded, IEnumerable<string?> installed)
    {
        panel.Children.Clear();
        // Loaded names come first, so Distinct keeps their spelling. A script entry "minimap" and
        // an installed "Minimap.dll" give one box, "minimap", ticked.
        foreach (string? name in loaded.Concat(installed).Distinct(StringComparer.OrdinalIgnoreCase))
        {
            // Installed names that the script does not load get an unticked box.
            panel.Children.Add(new CheckBox { Content = name, IsChecked = loaded.Contains(name, StringComparer.OrdinalIgnoreCase) });
        }
    }

    private static List<string> GetCheckedNames(Panel panel)
    {
        // Panel order is kept, so the script's names are written back in their old order, followed
        // by any newly ticked installed names.
        return panel.Children.OfType<CheckBox>().Where(c => c.IsChecked == true).Select(c => (string)c.Content).ToList();
    }

    private void SaveButton_Click(object sender, RoutedEventArgs e)
    {
        if (AccountComboBox.SelectedItem is not Account account)
            return;
        try
        {
            // Both lists are written in one call, and the load lines are rewritten where the old
            // ones stood.
            ConfigHelper.WriteUserScriptLoads(GetUserScriptPath(account), GetCheckedNames(PluginsPanel), GetCheckedNames(AddonsPanel));
            MessageBox.Show($"Plugins and addons saved for {account.AccountName}.", "Saved", MessageBoxButton.OK, MessageBoxImage.Information);
        }
        catch (Exception ex)
        {
            MessageBox.Show("Error saving the user script: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }
}
}
