/*
 * Downloads a zip archive into a temp file and extracts it into the Ashita folder, reporting
 * progress on one bar: the download fills 0 to 50 and extraction 50 to 100. The work starts from
 * the constructor as an async void method, so failures are caught inside it, shown in a message
 * box, and the window closes. The temp zip is deleted whatever the outcome, and the close button
 * is enabled once extraction succeeds.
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
public partial class DownloadProgressWindow : Window
{
private readonly string downloadUrl = "https://downloads.example/ConfigFiles/datfile.zip";
private readonly string targetDirectory = ConfigHelper.GetAshitaPath();
private readonly string tempZipFile;
// Set once the window is closed; a closed window can no longer own a message box.
private bool closed;

    public DownloadProgressWindow()
    {
        InitializeComponent();
        tempZipFile = Path.Combine(Path.GetTempPath(), "datfile.zip");
        // The flag lets the closing message boxes fall back to no owner if the user closed the
        // window while work was still running.
        Closed += (sender, e) => closed = true;
        // StartDownload runs synchronously until its first await and then returns; the rest
        // continues on the UI thread as data arrives.
        StartDownload();
    }

    private async void StartDownload()
    {
        try
        {
            using (var client = new HttpClient())
            {
                // ResponseHeadersRead returns once the headers arrive, so the body can be streamed
                // in chunks and progress shown as it comes.
                var response = await client.GetAsync(downloadUrl, HttpCompletionOption.ResponseHeadersRead);
                response.EnsureSuccessStatusCode();
                // Without a Content-Length header totalBytes is 0 and the bar stays at 0 for the
                // whole download.
                var totalBytes = response.Content.Headers.ContentLength ?? 0;
                using (var fileStream = new FileStream(tempZipFile, FileMode.Create, FileAccess.Write, FileShare.None))
                using (var downloadStream = await response.Content.ReadAsStreamAsync())
                {
                    var buffer = new byte[8192];
                    long totalBytesRead = 0;
                    int bytesRead;
                    while ((bytesRead = await downloadStream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                    {
                        await fileStream.WriteAsync(buffer, 0, bytesRead);
                        totalBytesRead += bytesRead;
                        // Update progress bar (0 to 50%)
                        if (totalBytes > 0)
                        {
                            // Example: 4,096 of 16,384 bytes read gives 4096 / 16384 * 50 = 12.5.
                            DownloadProgressBar.Value = (double)totalBytesRead / totalBytes * 50;
                        }
                    }
                }
            }

            if (!Directory.Exists(targetDirectory))
            {
                Directory.CreateDirectory(targetDirectory);
            }

            // Extraction runs on a pool thread so the window stays responsive; progress updates
            // are sent back to the UI thread with Dispatcher.Invoke.
            await Task.Run(() =>
            {
                using (var archive = ZipFile.OpenRead(tempZipFile))
                {
                    int filesExtracted = 0;
                    int totalFiles = archive.Entries.Count;
                    string targetRoot = System.IO.Path.GetFullPath(targetDirectory);
                    // The trailing separator stops a sibling folder whose name starts with the
                    // same text from passing the prefix check below.
                    if (!targetRoot.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
                    {
                        targetRoot += System.IO.Path.DirectorySeparatorChar;
                    }
                    foreach (var entry in archive.Entries)
                    {
                        var destinationPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(targetRoot, entry.FullName));
                        // An entry resolving outside the target root throws, which aborts the
                        // whole extraction through the catch below; files already written stay in
                        // place.
                        if (!destinationPath.StartsWith(targetRoot, StringComparison.OrdinalIgnoreCase))
                        {
                            throw new IOException($"Archive entry '{entry.FullName}' is outside the target directory.");
                        }
                        var directoryName = System.IO.Path.GetDirectoryName(destinationPath);

                        // Only proceed if directoryName is not null or empty
                        if (!String.IsNullOrEmpty(directoryName))
                        {
                            Directory.CreateDirectory(directoryName);
                            // Directory entries have an empty Name, so for them only the folder is
                            // created.
                            if (!string.IsNullOrEmpty(entry.Name)) // Only extract files
                            {
                                entry.ExtractToFile(destinationPath, true);
                            }
                        }

                        filesExtracted++;
                        Dispatcher.Invoke(() =>
                        {
                            // Update progress bar (50 to 100%)
                            DownloadProgressBar.Value = 50 + ((double)filesExtracted / totalFiles * 50);
                        });
                    }
                }
            });

            CloseButton.IsEnabled = true;
            CustomMessageBox.Show("Files have been successfully downloaded and extracted.", "Success", closed ? null : this);
        }
        catch (Exception ex)
        {
            CustomMessageBox.Show("An error occurred: " + ex.Message, "Error", closed ? null : this);
            this.Close();
        }
        finally
        {
            // Runs after success and failure alike; a failed delete is ignored.
            if (File.Exists(tempZipFile))
            {
                try { File.Delete(tempZipFile); }
                catch (Exception) { }
            }
        }
    }

    private void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
    {
        if (e.LeftButton == MouseButtonState.Pressed)
        {
            // DragMove needs the left button held down, hence the check above.
            this.DragMove();
        }
    }

    private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
    {
        this.Close();
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
        this.Close();
    }
}
}
