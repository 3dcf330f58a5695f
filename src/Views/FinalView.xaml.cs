using System.Windows.Controls;

namespace taldario.PDFCreator.Setup.GUI.Views
{
    public partial class FinalView : UserControl
    {
        /// <summary>
        /// Takes no view model. The step sets DataContext.
        /// </summary>
        public FinalView()
        {
            InitializeComponent();
        }
    }
}
