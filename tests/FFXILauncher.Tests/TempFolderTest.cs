using System;
using System.IO;

// Gives each test a folder of its own, deleted afterwards.
public abstract class TempFolderTest : IDisposable
{
    protected readonly string Folder = Directory.CreateTempSubdirectory().FullName;

    public void Dispose() => Directory.Delete(Folder, true);
}
