using System.Windows.Controls;

namespace taldario.PDFCreator.Setup.GUI.Views
{
    /// <summary>
    /// Interaction logic for ProgressView.xaml
    /// </summary>
    public partial class ProgressView : UserControl
    {
        /// <summary>
        /// Takes no view model. DataContext is not set here.
        /// </summary>
        public ProgressView()
        {
            InitializeComponent();
        }
    }
}
