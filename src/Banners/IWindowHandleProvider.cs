using System.Windows;

namespace taldario.PDFCreator.Setup.Banners.Helper
{
    /// <summary>
    /// Knows the setup's main window, so an overlay banner can hide it and show it again.
    /// </summary>
    public interface IWindowHandleProvider
    {
        Window MainWindow { get; set; }

        void UnHideMainWindow();
    }
}
