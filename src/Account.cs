/*
 * Plain data record for one saved login and its per-account ini file path.
 */
namespace FFXILauncher
{
public class Account
{
public string AccountName { get; set; } = string.Empty;
public string Username { get; set; } = string.Empty;
public string Password { get; set; } = string.Empty;
public string IniFilePath { get; set; } = string.Empty;
}
}
