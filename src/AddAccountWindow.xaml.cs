/*
 * Code-behind of a modal dialog that collects a new account's name, username and password and
 * accepts them only after validation, exposing them as properties to whoever opened it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace FFXILauncher
{
public partial class AddAccountWindow : Window
{
public string AccountName { get; set; } = string.Empty;
public string Username { get; set; } = string.Empty;
public string Password { get; set; } = string.Empty;
/// <summary>
/// Compared case-insensitively on both account name and username; a null value skips the duplicate
/// check.
/// </summary>
public IEnumerable<Account> ExistingAccounts { get; set; } = new List<Account>();

    public AddAccountWindow()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Properties are filled before validating, so they hold the typed values even when a check
    /// fails. Checks run in order: empty fields, characters not allowed in file names, then
    /// duplicates; the first failure shows a warning and keeps the dialog open.
    /// </summary>
    private void AddButton_Click(object sender, RoutedEventArgs e)
    {
        AccountName = AccountNameTextBox.Text;
        Username = UsernameTextBox.Text;
        Password = PasswordBox.Password;

        if (string.IsNullOrEmpty(AccountName) || string.IsNullOrEmpty(Username) || string.IsNullOrEmpty(Password))
        {
            MessageBox.Show("Please fill in all fields.");
            return;
        }

        // The account name becomes part of its ini and script file names.
        if (AccountName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
        {
            MessageBox.Show("The Account Name cannot contain any of these characters: \\ / : * ? \" < > |", "Invalid Account Name", MessageBoxButton.OK, MessageBoxImage.Warning);
            return;
        }

        // Check for duplicate account names or usernames
        if (ExistingAccounts != null &&
            ExistingAccounts.Any(a => string.Equals(a.AccountName, AccountName, System.StringComparison.OrdinalIgnoreCase) ||
                                      string.Equals(a.Username, Username, System.StringComparison.OrdinalIgnoreCase)))
        {
            MessageBox.Show("An account with this Account Name or Username already exists. Please choose a unique name.", "Duplicate Account", MessageBoxButton.OK, MessageBoxImage.Warning);
            return;
        }

        // On a window shown with ShowDialog, setting DialogResult closes it and returns true to
        // the caller.
        DialogResult = true;
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
    }
}
}
