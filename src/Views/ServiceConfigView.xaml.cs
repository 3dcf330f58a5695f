/*
 * Start-up code for the service configuration view. It only loads the XAML and sets no DataContext
 * itself.
 */
using System.Windows;
using System.Windows.Controls;
using taldario.PDFCreator.Setup.GUI.ViewModels;

namespace taldario.PDFCreator.Setup.GUI.Views
{
    /// <summary>
    /// Interaction logic for ServiceConfigView.xaml
    /// </summary>
    public partial class ServiceConfigView : UserControl
    {
        public ServiceConfigView()
        {
            InitializeComponent();
        }
    }
}
