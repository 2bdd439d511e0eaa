/*
 * Checks AccountManager.LoadAccounts against a temporary accounts file. The ini-creating callback
 * must be called exactly once, for the one account whose ini path does not exist. Its returned
 * path must replace the old one both in memory and in the saved JSON. A missing accounts file must
 * give an empty list.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using FFXILauncher;
using Xunit;

public class AccountManagerTests : TempFolderTest
{
    [Fact]
    public void LoadAccounts_RecreatesAMissingIniAndSavesItsPath()
    {
        string accountsFile = Path.Combine(Folder, "accounts.json");
        string existingIni = Path.Combine(Folder, "Dalamud_Main.ini");
        // Empty content is enough, because the file only has to exist to count as present.
        File.WriteAllText(existingIni, "");
        File.WriteAllText(accountsFile, JsonSerializer.Serialize(new List<Account>
        {
            new Account { AccountName = "Main", Username = "bob", Password = "pw1", IniFilePath = existingIni },
            new Account { AccountName = "Alt", Username = "alice", Password = "secret", IniFilePath = Path.Combine(Folder, "missing.ini") },
        }));
        // Recording every call proves that the account with an existing ini is skipped.
        var calls = new List<(string, string, string)>();

        var accounts = AccountManager.LoadAccounts(accountsFile, (accountName, username, password) =>
        {
            calls.Add((accountName, username, password));
            return "made.ini";
        });

        Assert.Equal(new[] { ("Alt", "alice", "secret") }, calls);
        Assert.Equal(new[] { existingIni, "made.ini" }, new[] { accounts[0].IniFilePath, accounts[1].IniFilePath });
        // Reading the file back shows the new path was saved, not just set in memory.
        var saved = JsonSerializer.Deserialize<List<Account>>(File.ReadAllText(accountsFile))!;
        Assert.Equal("made.ini", saved[1].IniFilePath);
    }

    [Fact]
    public void LoadAccounts_WithoutAFile_GivesAnEmptyList()
    {
        var accounts = AccountManager.LoadAccounts(Path.Combine(Folder, "accounts.json"), (_, _, _) => "made.ini");

        Assert.Empty(accounts);
    }
}
