using System.Windows;

namespace gw2API
{
    public partial class App : Application
    {
    }
}
