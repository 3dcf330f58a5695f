/*
 * Code-behind for a message view. DataContext is set before InitializeComponent, so bindings
 * resolve against the given view model from the start.
 */
using System.Windows;
using System.Windows.Controls;

namespace taldario.PDFCreator.Setup.GUI.Interactions
{
    public partial class MessageView : UserControl
    {
        public MessageView(MessageViewModel messageViewModel)
        {
            DataContext = messageViewModel;
            InitializeComponent();
        }
    }
}
