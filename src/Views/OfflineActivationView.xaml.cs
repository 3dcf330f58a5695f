/*
 * Binds the given OfflineActivationViewModel and provides a handler that selects all text in the
 * sending text box.
 */
using System.Windows;
using System.Windows.Controls;
using taldario.PDFCreator.Setup.GUI.ViewModels;

namespace taldario.PDFCreator.Setup.GUI.Views
{
    public partial class OfflineActivationView : UserControl
    {
        public OfflineActivationView(OfflineActivationViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }

        private void SelectAll(object sender, RoutedEventArgs e)
        {
            var textBox = (TextBox)sender;
            // Queued on the dispatcher, so the selection happens after the current event finishes.
            textBox.Dispatcher.BeginInvoke((System.Action)(() => textBox.SelectAll()));
        }
    }
}
