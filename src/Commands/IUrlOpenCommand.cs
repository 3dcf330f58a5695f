using System.Windows.Input;

namespace taldario.PDFCreator.Setup.GUI.Commands
{
    /// <summary>
    /// Opens the url given as command parameter in the default browser.
    /// </summary>
    public interface IUrlOpenCommand : ICommand
    {
    }
}
