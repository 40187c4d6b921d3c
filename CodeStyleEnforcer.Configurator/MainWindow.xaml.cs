/*
 * Closes the window when a click from a cancel button is routed to OnClick. Clicks from anything
 * else are ignored.
 */
using System.Windows;
using System.Windows.Controls;

namespace Jalmera.Galritix.CodeStyleEnforcer.Configurator
{
    /// <summary>
    ///     Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void OnClick( object sender, RoutedEventArgs e )
        {
            var theButton = e.OriginalSource as Button;
            if( theButton == null )
            {
                return;
            }

            // Only a button marked IsCancel closes the window. Other buttons do nothing here.
            if( theButton.IsCancel )
            {
                Close();
            }
        }
    }
}
