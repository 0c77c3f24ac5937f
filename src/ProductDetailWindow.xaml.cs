using System.Windows;

namespace gw2API
{
    /// <summary>
    /// ProductDetailWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductDetailWindow : Window
    {
        /// <summary>
        /// Window shell only; the caller fills the image, name, title and both grids before showing
        /// it.
        /// </summary>
        public ProductDetailWindow()
        {
            InitializeComponent();
        }
    }
}
