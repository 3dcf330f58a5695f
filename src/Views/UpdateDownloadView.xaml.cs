/*
 * Binds the supplied UpdateDownloadViewModel as DataContext before loading the XAML, so bindings
 * see it at once.
 */
using System.Windows;
using System.Windows.Controls;
using taldario.PDFCreator.Setup.GUI.ViewModels;

namespace taldario.PDFCreator.Setup.GUI.Views
{
    /// <summary>
    /// Interaction logic for UpdateDownloadView.xaml
    /// </summary>
    public partial class UpdateDownloadView : UserControl
    {
        public UpdateDownloadView(UpdateDownloadViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
