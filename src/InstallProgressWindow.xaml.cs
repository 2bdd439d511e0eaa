/*
 * Downloads a URL once the window has loaded and shows the progress in a bar. With isFile set, the
 * response is saved under its own file name in targetFolder. Otherwise it goes to a randomly named
 * temporary zip, which is extracted into targetFolder with overwriting and then deleted. Success
 * enables the close button and shows a message. Any failure shows the error and closes the window.
 * The closed flag decides whether the message box gets this window as its owner.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace FFXILauncher
{
// Downloads a single file into targetFolder (isFile), or a zip archive that it extracts into targetFolder.
public partial class InstallProgressWindow : Window
{
    private readonly string url;
    private readonly string targetFolder;
    private readonly bool isFile;
    // Set once the window is closed; a closed window can no longer own a message box.
    private bool closed;

    public InstallProgressWindow(string url, string targetFolder, bool isFile)
    {
        InitializeComponent();
        this.url = url;
        this.targetFolder = targetFolder;
        this.isFile = isFile;
        // Started once the window is shown, so that a message box can be owned by it.
        Loaded += (sender, e) => StartInstall();
        Closed += (sender, e) => closed = true;
    }

    private async void StartInstall()
    {
        // The temporary zip path is the default and is kept only for archives. For single files it
        // is replaced before any download starts.
        string downloadPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".zip");
        try
        {
            if (isFile)
                downloadPath = Path.Combine(targetFolder, Path.GetFileName(new Uri(url).LocalPath));
            // Created before the FileStream opens, since that needs the folder to exist.
            Directory.CreateDirectory(targetFolder);
            using (var client = new HttpClient())
            using (var response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
            {
                response.EnsureSuccessStatusCode();
                // Without a Content-Length header this is 0, and the bar then does not move until
                // it is set to 100 at the end.
                long totalBytes = response.Content.Headers.ContentLength ?? 0;
                using (var fileStream = new FileStream(downloadPath, FileMode.Create, FileAccess.Write, FileShare.None))
                using (var downloadStream = await response.Content.ReadAsStreamAsync())
                {
                    var buffer = new byte[8192];
                    int bytesRead;
                    while ((bytesRead = await downloadStream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                    {
                        await fileStream.WriteAsync(buffer, 0, bytesRead);
                        if (totalBytes > 0)
                            InstallProgressBar.Value = (double)fileStream.Length / totalBytes * 100;
                    }
                }
            }

            if (!isFile)
                await Task.Run(() => ZipFile.ExtractToDirectory(downloadPath, targetFolder, overwriteFiles: true));

            InstallProgressBar.Value = 100;
            CloseButton.IsEnabled = true;
            CustomMessageBox.Show("The installation has completed successfully.", "Success", closed ? null : this);
        }
        catch (Exception ex)
        {
            CustomMessageBox.Show("An error occurred: " + ex.Message, "Error", closed ? null : this);
            this.Close();
        }
        finally
        {
            // Only the temporary zip is removed. A single downloaded file is the installed result
            // and stays. Delete errors are ignored so they cannot replace the outcome already
            // reported.
            if (!isFile && File.Exists(downloadPath))
            {
                try { File.Delete(downloadPath); }
                catch (Exception) { }
            }
        }
    }

    private void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
    {
        if (e.LeftButton == MouseButtonState.Pressed)
        {
            this.DragMove();
        }
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
        this.Close();
    }
}
}
