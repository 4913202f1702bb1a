/*
 * Code-behind for a WPF window whose OK button handler just closes the window.
 */
using System.Windows;
using System.Windows.Controls;
 
namespace Vial
{
    /// <summary>
    /// Interaction logic for AboutBox.xaml
    /// </summary>
    public partial class AboutBox : Window
    {
        public AboutBox()
        {
            // Builds the XAML-defined content; it must run before any control is used.
            InitializeComponent();
        }
 
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
