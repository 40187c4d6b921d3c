using System.Windows;

namespace Jalmera.Galritix.CodeStyleEnforcer.Configurator
{
    /// <summary>
    ///     Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
