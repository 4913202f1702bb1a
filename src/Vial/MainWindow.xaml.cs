/*
 * Hosts the main user control and routes menu commands to it: Load and Save clicks call into the
 * control, and About opens a dialog. The constructor hands the control a back-reference so it can
 * call EnableSaveGameMenuItem to toggle the Save Game item.
 */
using System.Windows;

namespace Vial
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            mainUserControl1.owner = this;
        }

        public void EnableSaveGameMenuItem(bool enable)
        {
            menuItemSaveGame.IsEnabled = enable;
        }

        private void menuItemLoadGame_Click(object sender, RoutedEventArgs e)
        {
            mainUserControl1.LoadGame();
        }

        private void menuItemSaveGame_Click(object sender, RoutedEventArgs e)
        {
            mainUserControl1.verb_save();
        }

        private void menuItemAbout_Click(object sender, RoutedEventArgs e)
        {
            AboutBox about = new AboutBox();
            // Owner is set before ShowDialog so the About box stays above this window and blocks
            // input to it until closed.
            about.Owner = this;
            about.ShowDialog();
        }
    }
}
