/*
 * Opens the setup main window as a modal dialog, giving it the view model and the window handle
 * provider, and passes the user input to ShowDialog.
 */
using taldario.PDFCreator.Setup.Banners.Helper;
using taldario.PDFCreator.Setup.GUI.ViewModels;
using taldario.PDFCreator.Setup.GUI.Views;
using taldario.PDFCreator.Setup.GUI.Workflow;

namespace taldario.PDFCreator.Setup.GUI
{
    public class MainWindowLauncher : IMainWindowLauncher
    {
        private readonly MainWindowViewModel _viewModel;
        private readonly IWindowHandleProvider _windowHandleProvider;

        public MainWindowLauncher(MainWindowViewModel viewModel, IWindowHandleProvider windowHandleProvider)
        {
            _viewModel = viewModel;
            _windowHandleProvider = windowHandleProvider;
        }

        public void LaunchMainWindow(UserInput userInput)
        {
            // Each call creates a new window, but every window shares the one view model held
            // here.
            var mainWindow = new MainWindow(_viewModel, _windowHandleProvider);

            mainWindow.ShowDialog(userInput);
        }
    }
}
