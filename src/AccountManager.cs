/*
 * Loads and saves the account list as a JSON array. Loading regenerates the ini file of any
 * account whose stored path is empty or points to a missing file, using the caller's delegate,
 * then writes the list back once so the new paths persist.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace FFXILauncher
{
public static class AccountManager
{
public static ObservableCollection<Account> LoadAccounts(string filePath, Func<string, string, string, string> createUserIniFile)
{
var accounts = new ObservableCollection<Account>();
// A missing file yields an empty collection, and malformed JSON throws from Deserialize.
if (File.Exists(filePath))
{
string json = File.ReadAllText(filePath);
var existingAccounts = JsonSerializer.Deserialize<List<Account>>(json);
if (existingAccounts != null)
{
bool needsResave = false;
foreach (var acct in existingAccounts)
{
if (string.IsNullOrEmpty(acct.IniFilePath) || !File.Exists(acct.IniFilePath))
{
// Use the provided function to create a missing ini file.
acct.IniFilePath = createUserIniFile(acct.AccountName, acct.Username, acct.Password);
needsResave = true;
}
accounts.Add(acct);
}
if (needsResave)
{
SaveAccounts(filePath, accounts);
}
}
}
return accounts;
}

    public static void SaveAccounts(string filePath, ObservableCollection<Account> accounts)
    {
        string json = JsonSerializer.Serialize(accounts.ToList());
        File.WriteAllText(filePath, json);
    }
}

}
