using System.Windows.Controls;

namespace taldario.PDFCreator.Setup.GUI.Views
{
    public partial class ArchitectSecondChanceView : UserControl
    {
        /// <summary>
        /// Takes no view model. The step sets DataContext.
        /// </summary>
        public ArchitectSecondChanceView()
        {
            InitializeComponent();
        }
    }
}
