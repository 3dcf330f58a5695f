// Stand-in for the taldario.Obsidian MVVM library: the command types (DelegateCommand, AsyncCommand).
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace taldario.Obsidian
{
    public class DelegateCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        public DelegateCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public interface IAsyncCommand : ICommand
    {
        Task ExecuteAsync(object parameter);
    }

    /// <summary>
    /// Runs an asynchronous action. CanExecute is false while a run started through it is going on.
    /// </summary>
    public class AsyncCommand : IAsyncCommand
    {
        private readonly Func<object, Task> _execute;
        private int _running;

        public AsyncCommand(Func<object, Task> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return _running == 0;
        }

        // Fire and forget: an exception surfaces on the caller's synchronization context.
        public async void Execute(object parameter)
        {
            await ExecuteAsync(parameter);
        }

        public async Task ExecuteAsync(object parameter)
        {
            SetRunning(1);
            try
            {
                await _execute(parameter);
            }
            finally
            {
                SetRunning(-1);
            }
        }

        private void SetRunning(int delta)
        {
            _running += delta;
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
