/*
 * Hosts the proxy settings view model. It is set as DataContext before InitializeComponent, so
 * bindings find it at once.
 */
using System.Windows.Controls;
using taldario.PDFCreator.Setup.GUI.ViewModels;

namespace taldario.PDFCreator.Setup.GUI.Views
{
    public partial class ProxySettingsView : UserControl
    {
        public ProxySettingsView(ProxySettingsViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
