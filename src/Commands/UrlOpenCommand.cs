/*
 * Starts the string parameter as a url through the shell, so the default browser opens it. The
 * command is always enabled.
 */
using System;
using System.Diagnostics;

namespace taldario.PDFCreator.Setup.GUI.Commands
{
    public class UrlOpenCommand : IUrlOpenCommand
    {
        public event EventHandler CanExecuteChanged
        {
            // The accessors are empty because CanExecute never changes, so no handler is kept or
            // raised.
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            Process.Start(new ProcessStartInfo((string)parameter) { UseShellExecute = true });
        }
    }
}
