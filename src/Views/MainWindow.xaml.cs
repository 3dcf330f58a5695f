/*
 * Main setup window bound to MainWindowViewModel. It closes when the view model raises
 * ClosingRequest, and on load it runs the whole workflow and then closes itself. Closing is
 * cancelled while the view model's CloseWindowCommand cannot execute.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using NLog;
using taldario.PDFCreator.Setup.Banners.Helper;
using taldario.PDFCreator.Setup.GUI.ViewModels;
using taldario.PDFCreator.Setup.GUI.Workflow;
using taldario.PDFCreator.Setup.Shared.Helper;

namespace taldario.PDFCreator.Setup.GUI.Views
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        private readonly MainWindowViewModel _viewModel;
        private UserInput _userInput;

        public MainWindow(MainWindowViewModel viewModel, IWindowHandleProvider windowHandleProvider)
        {
            _viewModel = viewModel;
            // DataContext is set before InitializeComponent, so bindings in the XAML resolve
            // against the view model from the start.
            DataContext = _viewModel;

            _viewModel.ClosingRequest += (sender, e) => Close();

            InitializeComponent();
            // Registering the window lets the provider unhide it later, as the overlay banner path
            // does.
            windowHandleProvider.MainWindow = this;
        }

        /// <summary>
        /// The user input must be stored before the modal loop starts, because the Loaded handler
        /// passes it to Run.
        /// </summary>
        public new void ShowDialog(UserInput userInput)
        {
            _userInput = userInput;
            base.ShowDialog();
        }

        private void MainWindow_OnClosing(object sender, CancelEventArgs e)
        {
            if (!_viewModel.CloseWindowCommand.CanExecute(null))
                e.Cancel = true;
        }

        private async void MainWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            await _viewModel.Run(_userInput);
            Close();
        }

        private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
