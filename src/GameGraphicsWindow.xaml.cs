/*
 * Shows and edits the window, background and menu resolution stored in the ini file of an account
 * picked in a combo box. The six keys in ResolutionKeys and the six text boxes in
 * resolutionTextBoxes are parallel arrays, so index i of one always goes with index i of the
 * other. Selecting an account reads each key into its box. Saving checks that every box holds a
 * whole number before it writes any key back.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace FFXILauncher
{
public partial class GameGraphicsWindow : Window
{
    // Keys of the [ffxi.registry] section: window, background and menu resolution (width, height).
    private static readonly string[] ResolutionKeys = { "0001", "0002", "0003", "0004", "0037", "0038" };
    private readonly TextBox[] resolutionTextBoxes;

    public GameGraphicsWindow(ObservableCollection<Account> accounts, Account? selectedAccount)
    {
        InitializeComponent();
        // The order must match ResolutionKeys (window width, window height, background, menu), or
        // values would be shown in and saved from the wrong boxes.
        resolutionTextBoxes = new[] { WindowWidthTextBox, WindowHeightTextBox, BackgroundWidthTextBox, BackgroundHeightTextBox, MenuWidthTextBox, MenuHeightTextBox };
        AccountComboBox.ItemsSource = accounts;
        // Falls back to the first account when none is passed; with an empty list the selection
        // stays null.
        AccountComboBox.SelectedItem = selectedAccount ?? accounts.FirstOrDefault();
    }

    private void AccountComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Clearing first means a missing file or a failed read leaves no values from the
        // previously selected account.
        foreach (TextBox textBox in resolutionTextBoxes)
            textBox.Text = string.Empty;
        if (AccountComboBox.SelectedItem is not Account account)
            return;
        if (!File.Exists(account.IniFilePath))
        {
            MessageBox.Show($"The ini file of {account.AccountName} does not exist: {account.IniFilePath}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }
        try
        {
            // Each GetIniValue call reads the whole file again. A key that is absent reads as null
            // and shows as an empty box.
            for (int i = 0; i < ResolutionKeys.Length; i++)
                resolutionTextBoxes[i].Text = IniFileHelper.GetIniValue(account.IniFilePath, ResolutionKeys[i]) ?? string.Empty;
        }
        catch (Exception ex)
        {
            MessageBox.Show("Error reading the ini file: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    private void SaveButton_Click(object sender, RoutedEventArgs e)
    {
        if (AccountComboBox.SelectedItem is not Account account)
            return;
        // The check covers all six boxes before anything is written. A blank box blocks the save,
        // and so does a box left empty because its key was missing. Trimming accepts " 1920 " and
        // saves it as "1920".
        if (resolutionTextBoxes.Any(textBox => !int.TryParse(textBox.Text.Trim(), out _)))
        {
            MessageBox.Show("Please enter a whole number in every field.", "Invalid", MessageBoxButton.OK, MessageBoxImage.Warning);
            return;
        }
        try
        {
            // UpdateIniValue leaves the file unchanged for a key it does not find, so such a key
            // is not added.
            for (int i = 0; i < ResolutionKeys.Length; i++)
                IniFileHelper.UpdateIniValue(account.IniFilePath, ResolutionKeys[i], resolutionTextBoxes[i].Text.Trim());
            MessageBox.Show($"Game graphics saved for {account.AccountName}.", "Saved", MessageBoxButton.OK, MessageBoxImage.Information);
        }
        catch (Exception ex)
        {
            MessageBox.Show("Error saving game graphics: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }
}
}
