/*
 * Start page: selects the license key text when focus arrives, and forwards the Loaded event to
 * its StartViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using taldario.PDFCreator.Setup.GUI.ViewModels;

namespace taldario.PDFCreator.Setup.GUI.Views
{
    /// <summary>
    /// Interaction logic for StartView.xaml
    /// </summary>
    public partial class StartView : UserControl
    {
        public StartView()
        {
            InitializeComponent();
        }

        private void UIElement_OnGotFocus(object sender, RoutedEventArgs e)
        {
            LicenseKeyBox.SelectAll();
        }

        /// <summary>
        /// The cast requires DataContext to be a StartViewModel by the time the view loads.
        /// </summary>
        private void StartView_OnLoaded(object sender, RoutedEventArgs e)
        {
            ((StartViewModel)DataContext).StartView_OnLoaded();
        }
    }
}
