using System.Windows;

namespace taldario.PDFCreator.Setup.Banners.Helper
{
    public class WindowHandleProvider : IWindowHandleProvider
    {
        public Window MainWindow { get; set; }

        /// <summary>
        /// Safe to call from any thread: the window is shown on its own dispatcher.
        /// </summary>
        public void UnHideMainWindow()
        {
            MainWindow?.Dispatcher.Invoke(() =>
            {
                MainWindow.Show();
                MainWindow.Activate();
            });
        }
    }
}
