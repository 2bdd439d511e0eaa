/*
 * A simple modal message window whose OK button closes it.
 */
using System.Windows;

namespace FFXILauncher
{
public partial class CustomMessageBox : Window
{
public CustomMessageBox(string message, string title)
{
InitializeComponent();
Title = title;
MessageText.Text = message;
}

    /// <summary>
    /// ShowDialog blocks until the box closes; a null owner leaves it unparented.
    /// </summary>
    public static void Show(string message, string title, Window? owner)
    {
        CustomMessageBox msgBox = new CustomMessageBox(message, title)
        {
            Owner = owner
        };
        msgBox.ShowDialog();
    }

    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
        this.Close();
    }
}
}
