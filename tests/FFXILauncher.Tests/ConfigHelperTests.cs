/*
 * Covers the ini helpers and the user script helpers on real files in a temporary folder. Reading
 * and writing a key must match it ignoring case and must replace only that line. A missing or
 * commented-out key must leave the file untouched. Load lines must be rewritten where the old ones
 * began, or added at the end when there are none. The master ini must be created only when absent,
 * copied from the installed ini when that exists, and otherwise written from the default.
 */
using System.IO;
using System.Linq;
using FFXILauncher;
using Xunit;

public class ConfigHelperTests : TempFolderTest
{
    [Fact]
    public void IniValue_IsWrittenOnItsOwnLineAndReadBack()
    {
        string iniPath = Path.Combine(Folder, "Dalamud_Master.ini");
        ConfigHelper.CreateDefaultMasterDalamudIni(iniPath);
        string[] before = File.ReadAllLines(iniPath);

        // The key is given in upper case while the file has "command", so this tests
        // case-insensitive matching.
        IniFileHelper.UpdateIniValue(iniPath, "COMMAND", "--server 127.0.0.1 --user alice --password secret");

        string[] after = File.ReadAllLines(iniPath);
        // The index is taken from the old content. Because the update replaces the line without
        // inserting, the same index finds the new line.
        int commandLine = System.Array.IndexOf(before, "command = --server {SERVER_IP} --user {USERNAME} --password {PASSWORD}");
        // The rewritten line carries the key as passed to UpdateIniValue, not as it was spelled in
        // the file.
        Assert.Equal("COMMAND = --server 127.0.0.1 --user alice --password secret", after[commandLine]);
        Assert.Equal("--server 127.0.0.1 --user alice --password secret", IniFileHelper.GetIniValue(iniPath, "command"));
        // Every line except the command line must be identical and in the same order.
        Assert.Equal(before.Where((_, i) => i != commandLine), after.Where((_, i) => i != commandLine));
        Assert.Contains(";sandbox = ", after);
    }

    [Fact]
    public void IniValue_OfAMissingKey_LeavesTheFileAndReadsAsNull()
    {
        string iniPath = Path.Combine(Folder, "Dalamud.ini");
        // The commented ";nothere" line must not count as the key.
        File.WriteAllText(iniPath, "[ashita.boot]\n;nothere = 1\nscript = default.txt\n");

        IniFileHelper.UpdateIniValue(iniPath, "nothere", "2");

        // The exact text, with its "\n" endings, proves nothing was rewritten, since WriteAllLines
        // could write different line endings.
        Assert.Equal("[ashita.boot]\n;nothere = 1\nscript = default.txt\n", File.ReadAllText(iniPath));
        Assert.Null(IniFileHelper.GetIniValue(iniPath, "nothere"));
    }

    [Fact]
    public void UserScriptLoads_AreReadAndRewrittenInPlace()
    {
        ConfigHelper.CreateDefaultUserScript(Folder, "Main");
        string scriptPath = Path.Combine(Folder, "default_Main.txt");
        string[] before = File.ReadAllLines(scriptPath);

        var (plugins, addons) = ConfigHelper.ReadUserScriptLoads(scriptPath);
        Assert.Equal(new[] { "Addons", "FindAll", "hardwaremouse", "LegacyAC", "Minimap", "Multisend" }, plugins);
        Assert.Equal(new[] { "zonename", "xicamera", "tparty" }, addons.Take(3));
        // The default script's addon loads total 42, checked beyond the first three.
        Assert.Equal(42, addons.Count);

        // Minimap is put before Addons to show that the new lines follow the order passed in, not
        // the old order.
        ConfigHelper.WriteUserScriptLoads(scriptPath, new[] { "Minimap", "Addons" }, new[] { "xicamera", "fps" });

        string[] after = File.ReadAllLines(scriptPath);
        int firstLoad = System.Array.IndexOf(before, "/load Addons");
        // The four new load lines start exactly where the first old load line was.
        Assert.Equal(new[] { "/load Minimap", "/load Addons", "/addon load xicamera", "/addon load fps" }, after.Skip(firstLoad).Take(4));
        // Every line that is not a load line must survive, in its original order around the new
        // block.
        Assert.Equal(before.Where(line => !line.StartsWith("/load ") && !line.StartsWith("/addon load ")),
            after.Take(firstLoad).Concat(after.Skip(firstLoad + 4)));
        Assert.Contains("/bind ^v /paste", after);
    }

    [Fact]
    public void UserScriptLoads_WithoutLoadLines_AreAddedAtTheEnd()
    {
        string scriptPath = Path.Combine(Folder, "default_Main.txt");
        // With no load line to replace, the script offers no position, so the new lines must
        // follow the existing ones.
        File.WriteAllText(scriptPath, "# header\n/wait 3\n");

        ConfigHelper.WriteUserScriptLoads(scriptPath, new[] { "Minimap" }, new[] { "fps" });

        Assert.Equal(new[] { "# header", "/wait 3", "/load Minimap", "/addon load fps" }, File.ReadAllLines(scriptPath));
    }

    [Fact]
    public void CreateMasterDalamudIniIfNeeded_CopiesTheInstalledIniOrWritesTheDefault_AndKeepsAMaster()
    {
        string masterPath = Path.Combine(Folder, "Dalamud_Master.ini");
        string dalamudIniPath = Path.Combine(Folder, "Dalamud.ini");

        // With no installed ini yet, the master is written from the default with its placeholders.
        ConfigHelper.CreateMasterDalamudIniIfNeeded(masterPath, dalamudIniPath);
        Assert.Contains("command = --server {SERVER_IP} --user {USERNAME} --password {PASSWORD}", File.ReadAllLines(masterPath));

        File.WriteAllText(dalamudIniPath, "[ashita.boot]\ncommand = installed\n");
        // An existing master is not overwritten, even though an installed ini now exists.
        ConfigHelper.CreateMasterDalamudIniIfNeeded(masterPath, dalamudIniPath);
        Assert.Contains("{SERVER_IP}", File.ReadAllText(masterPath));

        File.Delete(masterPath);
        ConfigHelper.CreateMasterDalamudIniIfNeeded(masterPath, dalamudIniPath);
        // Once the master is missing, the installed ini is copied over unchanged.
        Assert.Equal("[ashita.boot]\ncommand = installed\n", File.ReadAllText(masterPath));
    }
}
