using System;
using System.IO;

namespace FFXILauncher
{
public static class IniFileHelper
{
    // Replaces the value of the first line whose key matches; every other line is kept as it is.
    // A file without the key is left unchanged.
    public static void UpdateIniValue(string filePath, string key, string value)
    {
        string[] lines = File.ReadAllLines(filePath);
        int index = FindKeyLine(lines, key);
        if (index < 0)
            return;
        lines[index] = $"{key} = {value}";
        File.WriteAllLines(filePath, lines);
    }

    // Returns the trimmed value of the first line whose key matches, or null when none does.
    public static string? GetIniValue(string filePath, string key)
    {
        string[] lines = File.ReadAllLines(filePath);
        int index = FindKeyLine(lines, key);
        return index < 0 ? null : lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
    }

    // Comment lines start with ';'. Keys are compared ignoring case.
    private static int FindKeyLine(string[] lines, string key)
    {
        return Array.FindIndex(lines, line =>
            !line.TrimStart().StartsWith(";") && line.Contains('=') &&
            string.Equals(line.Substring(0, line.IndexOf('=')).Trim(), key, StringComparison.OrdinalIgnoreCase));
    }
}
}
