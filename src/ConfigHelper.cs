using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Microsoft.Win32;

namespace FFXILauncher
{
public static class ConfigHelper
{
// Returns the path to Dalamud.ini located within Ashita4\config\boot
public static string GetDalamudIniPath(string ashitaPath)
{
return ashitaPath + @"\config\boot\Dalamud.ini";
}

    // Returns the path to the Ashita4 addons folder
    public static string GetAddonsFolderPath(string ashitaPath)
    {
        return ashitaPath + @"\addons\";
    }

    // Returns the path to the Ashita4 plugins folder
    public static string GetPluginsFolderPath(string ashitaPath)
    {
        return ashitaPath + @"\plugins\";
    }

    // Returns the path to the default.txt located within Ashita4\scripts
    public static string GetDefaultTxtPath(string ashitaPath)
    {
        return ashitaPath + @"\scripts\default.txt";
    }

    // Returns the path to Dalamud_Master.ini located within Ashita4\config\boot
    public static string GetMasterDalamudIniPath(string ashitaPath)
    {
        return ashitaPath + @"\config\boot\Dalamud_Master.ini";
    }

    public static string GetUserInisFolderPath()
    {
        // Application's base directory + \UserConfigs
        return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UserConfigs");
    }

    public static string GetUserScriptsFolderPath()
    {
        // Application's base directory + \UserScripts
        return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UserScripts");
    }

    /// <summary>
    /// Determine the root install path (where "SytaRo" or "Ashita4" directories live).
    /// We first look for "Ashita4" in or one level above the application directory;
    /// otherwise we look for a "SytaRo" folder next to or inside the application directory.
    /// </summary>
    public static string GetInstallRoot()
    {
        string appRoot = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        // Primary: if Ashita4 live directly under app root (legacy)
        if (Directory.Exists(Path.Combine(appRoot, "Ashita4")))
        {
            return appRoot;
        }
        // Secondary: parent of app root may contain either SytaRo (new layout) or Ashita4 (legacy one-level removed)
        try
        {
            DirectoryInfo? parent = Directory.GetParent(appRoot);
            if (parent != null)
            {
                if (Directory.Exists(Path.Combine(parent.FullName, "Ashita4")))
                {
                    return parent.FullName;
                }
                if (Directory.Exists(Path.Combine(parent.FullName, "SytaRo")))
                {
                    return Path.Combine(parent.FullName, "SytaRo");
                }
            }
        }
        catch { /* ignore */ }
        // Tertiary: app root may contain SytaRo directly.
        if (Directory.Exists(Path.Combine(appRoot, "SytaRo")))
        {
            return Path.Combine(appRoot, "SytaRo");
        }
        // Fallback: assume appRoot itself is the install root (so Ashita4 path becomes appRoot + \Ashita4)
        return appRoot;
    }

    /// <summary>
    /// Returns the absolute path to the Ashita4 root directory given the computed install root.
    /// </summary>
    public static string GetAshitaPath()
    {
        return Path.Combine(GetInstallRoot(), "Ashita4");
    }

    public static void EnsureUserConfigFoldersExist()
    {
        string userInisFolder = GetUserInisFolderPath();
        string userScriptsFolder = GetUserScriptsFolderPath();
        if (!Directory.Exists(userInisFolder))
            Directory.CreateDirectory(userInisFolder);
        if (!Directory.Exists(userScriptsFolder))
            Directory.CreateDirectory(userScriptsFolder);
    }

    public static void CreateMasterDalamudIniIfNeeded(string masterPath, string dalamudIniPath)
    {
        if (!File.Exists(masterPath))
        {
            if (File.Exists(dalamudIniPath))
                File.Copy(dalamudIniPath, masterPath);
            else
                CreateDefaultMasterDalamudIni(masterPath);
        }
    }

    public static void CreateDefaultMasterDalamudIni(string masterPath)
    {
        string defaultMasterIni = @";---------------------------------------------------------------------------------------------------
; Ashita v4 Boot Configurations
;
; This file holds the various important settings that are used to configure Ashita. This file is 
; loaded as soon as Ashita is injected into Final Fantasy XI. Please edit this file with caution!
;---------------------------------------------------------------------------------------------------
; Configuration Notes
;
;   Every configuration setting in this file is considered optional. This means that Ashita will,
;   internally, attempt to use default values if one is not given here, or if the one given is
;   invalid. (However, this does not mean using a blank file will result in a successful launch.)
;
;   Depending on your setup and if you're playing on retail or a private server, some settings will
;   be expected in this file to properly run the game.
;---------------------------------------------------------------------------------------------------
; Configuration Documentation & Help
;
;   For more information about the available configuration settings and their values, please visit
;   the Ashita Documentation website here: https://docs.ashitaxi.com/usage/configurations/
;
;   You can also join the Ashita Discord for support: https://discord.gg/Ashita
;---------------------------------------------------------------------------------------------------

[ashita.launcher]
autoclose   = 1
name        = Sellenex Server
";

defaultMasterIni += @"
[ashita.boot]
; Private Server Usage
file        = .\\bootloader\\pol.exe
command = --server {SERVER_IP} --user {USERNAME} --password {PASSWORD}
gamemodule = ffximain.dll
script = default.txt
args = 
";
defaultMasterIni += @"
[ashita.fonts]
d3d8.disable_scaling = 1
d3d8.family = Arial
d3d8.height = 10

[ashita.input]
gamepad.allowbackground         = 0
gamepad.disableenumeration      = 0
keyboard.blockinput             = 0
keyboard.blockbindsduringinput  = 1
keyboard.silentbinds            = 0
keyboard.windowskeyenabled      = 0
mouse.blockinput                = 0
mouse.unhook                    = 1

[ashita.language]
playonline  = 2
ashita      = 2

[ashita.logging]
level       = 0
crashdumps  = 1

[ashita.misc]
addons.silent   = 0
aliases.silent  = 0
plugins.silent  = 0

[ashita.polplugins]
sandbox = 0
pivot = 1

[ashita.polplugins.args]
;sandbox = 


[ashita.resources]
offsets.use_overrides   = 1
pointers.use_overrides  = 1
resources.use_overrides = 1

[ashita.taskpool]
threadcount = -1

[ashita.window.startpos]
x = -1
y = -1

[ffxi.direct3d8]
presentparams.backbufferformat                  = -1
presentparams.backbuffercount                   = -1
presentparams.multisampletype                   = -1
presentparams.swapeffect                        = -1
presentparams.enableautodepthstencil            = -1
presentparams.autodepthstencilformat            = -1
presentparams.flags                             = -1
presentparams.fullscreen_refreshrateinhz        = -1
presentparams.fullscreen_presentationinterval   = -1
behaviorflags.fpu_preserve                      = 0

[ffxi.registry]
0000 = 6
0001 = 2880
0002 = 1920
0003 = 2024
0004 = 2024
0005 = -1
0006 = -1
0007 = 1
0008 = -1
0009 = -1
0010 = -1
0011 = 2
0012 = -1
0013 = -1
0014 = -1
0015 = -1
0016 = -1
0017 = 1
0018 = 2
0019 = 1
0020 = 0
0021 = 1
0022 = 0
0023 = 0
0024 = -1
0025 = -1
0026 = -1
0027 = -1
0028 = 0
0029 = 20
0030 = 0
0031 = 1002740646
0032 = 0
0033 = 0
0034 = 2
0035 = 1
0036 = 2
0037 = 1449
0038 = 960
0039 = 1
0040 = 0
0041 = 0
0042 = C:\Program Files (x86)\SquareEnix\FINAL FANTASY XI
0043 = 1
0044 = 1
0045 = 0
padmode000 = 0
padsin000 = -1
padguid000 = -1
";
string? directoryName = Path.GetDirectoryName(masterPath);
        if (!String.IsNullOrEmpty(directoryName))
            Directory.CreateDirectory(directoryName);
        File.WriteAllText(masterPath, defaultMasterIni);
    }

    public static string CreateUserIniFile(string masterPath, string userInisFolderPath, string accountName, string username, string password, string serverIp)
    {
        string newIniFilePath = Path.Combine(userInisFolderPath, $"Dalamud_{accountName}.ini");

        // Ensure the master file exists.
        if (!File.Exists(masterPath))
        {
            CreateDefaultMasterDalamudIni(masterPath);
        }

        // Copy the master file to create a new user-specific file.
        File.Copy(masterPath, newIniFilePath, true);

        // Update the user ini file's command parameters.
        UpdateUserIniFile(newIniFilePath, username, password, serverIp);

        return newIniFilePath;
    }

    public static void UpdateUserIniFile(string iniFilePath, string username, string password, string serverIp)
    {
        try
        {
            // Check that file exists.
            if (!File.Exists(iniFilePath))
            {
                MessageBox.Show($"The file {iniFilePath} does not exist.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Create the updated command string.
            string command = $"--server {serverIp} --user {username} --password {password}";

            // Only update the "command" key.
            IniFileHelper.UpdateIniValue(iniFilePath, "command", command);
        }
        catch (Exception ex)
        {
            MessageBox.Show("Error updating user ini file: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    public static void CopyUserIniToActive(string userIniPath, string dalamudIniPath)
    {
        try
        {
            // Replace the active ini ("Ashita4\config\boot\Dalamud.ini") with the user-specific one.
            if (File.Exists(userIniPath))
            {
                File.Copy(userIniPath, dalamudIniPath, true);
            }
            else
            {
                MessageBox.Show($"User ini file not found: {userIniPath}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show("Error copying user ini file: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    public static void CopyUserScriptToActive(string userScriptsFolderPath, string defaultTxtPath, string accountName)
    {
        try
        {
            string userScriptPath = Path.Combine(userScriptsFolderPath, $"default_{accountName}.txt");
            if (File.Exists(userScriptPath))
            {
                File.Copy(userScriptPath, defaultTxtPath, true);
            }
            else
            {
                // Create a default user script if it doesn't exist
                CreateDefaultUserScript(userScriptsFolderPath, accountName);
                // Now copy it
                File.Copy(userScriptPath, defaultTxtPath, true);
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show("Error copying user script: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    public static void CreateDefaultUserScript(string userScriptsFolderPath, string accountName)
    {
        string userScriptPath = Path.Combine(userScriptsFolderPath, $"default_{accountName}.txt");
        string scriptContent = @"##########################################################################
#
# Ashita v4 Default Script for " + accountName + @"
#
# This script is executed at the start of the game to allow for the user
# to configure their game instance automatically. Use this script to load
# plugins, addons or adjust different settings as you see fit.
#
# File Syntax:
#
#  - Comments start with '#'.
#  - Commands start with '/'.
#
##########################################################################

##########################################################################
#
# Load Plugins and Addons
#
##########################################################################

/load Addons
/load FindAll
/load hardwaremouse
/load LegacyAC
/load Minimap
/load Multisend

/addon load zonename
/addon load xicamera
/addon load tparty
/addon load timers
/addon load targetlines
/addon load statustimers
/addon load skillwatch
/addon load skeletonkey
/addon load RollTracker
/addon load repeater
/addon load pupsets
/addon load partybuffs
/addon load nolock
/addon load move
/addon load macrofix
/addon load itemwatch
/addon load instantah
/addon load imguistyle
/addon load HXUI
/addon load hideui
/addon load hideconsole
/addon load gateway
/addon load fps
/addon load find
/addon load filterscan
/addon load filters
/addon load filterless
/addon load FancyTrusts
/addon load drawdistance
/addon load distance
/addon load debuff
/addon load customcolors
/addon load craftmon
/addon load config
/addon load checker
/addon load cleancs
/addon load chains
/addon load cfhblock
/addon load butterfeet
/addon load blusets
/addon load blumon
/addon load blucheck

##########################################################################
#
# Set Keybinds and Alias
#
##########################################################################

/bind insert /ashita
/bind SYSRQ /screenshot hide
/bind ^v /paste
/bind F11 /ambient
/bind F12 /fps
/bind ^F1 /ta <a10>
/bind ^F2 /ta <a11>
/bind ^F3 /ta <a12>
/bind ^F4 /ta <a13>
/bind ^F5 /ta <a14>
/bind ^F6 /ta <a15>
/bind !F1 /ta <a20>
/bind !F2 /ta <a21>
/bind !F3 /ta <a22>
/bind !F4 /ta <a23>
/bind !F5 /ta <a24>
/bind !F6 /ta <a25>

##########################################################################
#
# Plugin and Addon Configurations
#
# Use this section to configure loaded plugins, addons and Ashita.
#
# Important: The wait here is required! If you remove it, addons will not
# see any commands inside of this file!
#
##########################################################################
/localsettings blureffect off ## Turns off blur effect to speed up game performance
/wait 3
##########################################################################

/ambient 255 255 255
";
        File.WriteAllText(userScriptPath, scriptContent);
    }

    private const string PluginLoadCommand = "/load ";
    private const string AddonLoadCommand = "/addon load ";

    // Returns the plugins ("/load <name>") and addons ("/addon load <name>") that a user script loads, in script order.
    public static (List<string> Plugins, List<string> Addons) ReadUserScriptLoads(string userScriptPath)
    {
        var plugins = new List<string>();
        var addons = new List<string>();
        foreach (string line in File.ReadAllLines(userScriptPath))
        {
            if (LoadedName(line, PluginLoadCommand) is string plugin)
                plugins.Add(plugin);
            else if (LoadedName(line, AddonLoadCommand) is string addon)
                addons.Add(addon);
        }
        return (plugins, addons);
    }

    // Drops every load line and writes the given plugins, then addons, where the first of them stood
    // (at the end when there was none). All other lines stay as they were.
    public static void WriteUserScriptLoads(string userScriptPath, IEnumerable<string> plugins, IEnumerable<string> addons)
    {
        Predicate<string> isLoadLine = line => LoadedName(line, PluginLoadCommand) != null || LoadedName(line, AddonLoadCommand) != null;
        var lines = File.ReadAllLines(userScriptPath).ToList();
        int firstLoadLine = lines.FindIndex(isLoadLine);
        lines.RemoveAll(isLoadLine);
        lines.InsertRange(firstLoadLine < 0 ? lines.Count : firstLoadLine,
            plugins.Select(p => PluginLoadCommand + p).Concat(addons.Select(a => AddonLoadCommand + a)));
        File.WriteAllLines(userScriptPath, lines);
    }

    private static string? LoadedName(string line, string command)
    {
        string trimmed = line.Trim();
        return trimmed.StartsWith(command, StringComparison.OrdinalIgnoreCase) ? trimmed.Substring(command.Length).Trim() : null;
    }
}
}
