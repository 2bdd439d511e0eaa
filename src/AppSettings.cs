/*
 * Plain settings holders: a server IP record and the launcher's saved choices.
 */
namespace FFXILauncher
{
public class ServerConfig
{
public string Ip { get; set; } = string.Empty;
}

public class AppSettings
{
    public string LastUsedAccountName { get; set; } = string.Empty;
    public string ServerIp { get; set; } = string.Empty;
    public string DatVersion { get; set; } = string.Empty;
}
}
