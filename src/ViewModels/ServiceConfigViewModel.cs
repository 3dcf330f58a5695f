/*
 * Collects the account a service runs under and writes the username and password straight into the
 * user input. The step stays open until ApplyCommand completes its task. SetUserCommand fills the
 * username from a directory user picker and leaves it unchanged when the picker does not succeed.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using taldario.Obsidian;
using taldario.PDFCreator.Setup.GUI.Translations;
using taldario.PDFCreator.Setup.GUI.Workflow;
using taldario.PDFCreator.Setup.Helper.Translations;

namespace taldario.PDFCreator.Setup.GUI.ViewModels
{
    public class ServiceConfigViewModel : TranslatableViewModelBase<ServiceConfigViewTranslation>, IWorkflowViewModel
    {
        private readonly IDirectoryObjectPicker _directoryObjectPicker;

        public ICommand SetUserCommand => _setUserCommand;
        public ICommand ApplyCommand => _applyCommand;

        private readonly DelegateCommand _setUserCommand;
        private readonly DelegateCommand _applyCommand;

        /// <summary>
        /// Replaced by the workflow's shared input in ExecuteWorkflowStep. Until then, edits go to
        /// this private instance.
        /// </summary>
        private UserInput _userInput = new UserInput();

        private readonly TaskCompletionSource<object> _taskCompletionSource = new TaskCompletionSource<object>();

        public ServiceConfigViewModel(ITranslationUpdater translationUpdater, IDirectoryObjectPicker directoryObjectPicker) : base(translationUpdater)
        {
            _directoryObjectPicker = directoryObjectPicker;
            _setUserCommand = new DelegateCommand(SelectUser);
            _applyCommand = new DelegateCommand(StartInstallOrUpdate);
        }

        private void StartInstallOrUpdate(object obj)
        {
            _taskCompletionSource.SetResult(null);
        }

        private void SelectUser(object obj)
        {
            var pickerResult = _directoryObjectPicker.InvokePickUser();

            if (!pickerResult.Success)
                return;

            Username = pickerResult.Name;
        }

        /// <summary>
        /// Starts true, while UserSelectionEnabled starts false without this setter running, so the
        /// two agree from the first display.
        /// </summary>
        private bool _useSystemAccount = true;

        /// <summary>
        /// Any toggle clears the username, and choosing the system account disables user selection.
        /// The flag itself is stored last.
        /// </summary>
        public bool UseSystemAccount
        {
            get => _useSystemAccount;
            set
            {
                UserSelectionEnabled = !value;
                Username = "";
                SetProperty(ref _useSystemAccount, value);
            }
        }

        private bool _userSelectionEnabled;

        public bool UserSelectionEnabled
        {
            get => _userSelectionEnabled;
            set => SetProperty(ref _userSelectionEnabled, value);
        }

        public string Username
        {
            get => _userInput.ServiceUsername;
            set
            {
                _userInput.ServiceUsername = value;
                RaisePropertyChanged();
            }
        }

        public string Password
        {
            get => _userInput.ServicePassword;
            set
            {
                _userInput.ServicePassword = value;
                RaisePropertyChanged();
            }
        }

        public bool IsStepRequired(UserInput userInput) => true;

        /// <summary>
        /// Switching to the shared input means values entered earlier into the private instance are
        /// not carried over.
        /// </summary>
        public Task ExecuteWorkflowStep(UserInput userInput)
        {
            _userInput = userInput;

            return _taskCompletionSource.Task;
        }

        public CloseButtonAction CloseButton() => CloseButtonAction.CloseWithWarning;
    }
}
