/*
 * Shows a label whose text the caller sets through PromptText and collects typed text in a text
 * box.
 */
using System.Windows;

namespace Vial
{
    /// <summary>
    /// Interaction logic for WithWhatPrompt.xaml
    /// </summary>
    public partial class WithWhatPrompt : Window
    {
        public WithWhatPrompt()
        {
            InitializeComponent();
            textBoxResponse.Focus();
        }

        public string PromptText
        {
            get { return (string)labelPrompt.Content; }
            set { labelPrompt.Content = value; }
        }

        public string Response
        {
            get { return textBoxResponse.Text; }
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // OK only closes the window and keeps no result flag, so the caller reads Response
            // after the window closes.
            Close();
        }
    }
}
