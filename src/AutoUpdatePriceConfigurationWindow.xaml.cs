/*
 * Shows a window whose submit handler only closes it; the constructor loads its markup-defined
 * layout.
 */
using System.Windows;
using System.Windows.Controls;
namespace gw2API
{
    public partial class AutoUpdatePriceConfigurationWindow: Window
    {
        public AutoUpdatePriceConfigurationWindow()
        {
            InitializeComponent();
        }

        private void SubmitButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
