/*
 * Runs the offline activation page, which appears only when the user input enables offline
 * activation. The user's license key is normalized and, when its syntax is valid, turned into an
 * activation request string. The answer pasted back is validated into an activation and a license
 * status, and that status decides whether Continue is enabled. Continue saves the stored
 * activation and completes the task the workflow awaits. A failed save shows an error and keeps
 * the page open so the user can retry.
 */
using System;
using System.Threading.Tasks;
using Optional;
using taldario.LicenseValidator.Interface;
using taldario.LicenseValidator.Interface.Data;
using taldario.LicenseValidator.Interface.Tools;
using taldario.Obsidian;
using taldario.Obsidian.Trigger;
using taldario.PDFCreator.Setup.GUI.Commands;
using taldario.PDFCreator.Setup.GUI.Interactions;
using taldario.PDFCreator.Setup.GUI.Translations;
using taldario.PDFCreator.Setup.GUI.Workflow;
using taldario.PDFCreator.Setup.Helper.Translations;

namespace taldario.PDFCreator.Setup.GUI.ViewModels
{
    public class OfflineActivationViewModel : TranslatableViewModelBase<OfflineActivationTranslation>, IWorkflowViewModel
    {
        private readonly IInteractionRequest _interactionRequest;
        private readonly ILicenseStatusHelper _licenseStatusHelper;
        private readonly IOfflineActivator _offlineActivator;
        private UserInput _userInput;

        private readonly TaskCompletionSource<object> _taskCompletionSource = new TaskCompletionSource<object>();
        private LicenseKeySyntaxChecker _licenseKeySyntaxChecker;
        /// <summary>
        /// Holds the result of the last validated answer. It stays at its default until
        /// LicenseServerAnswer receives non-blank text.
        /// </summary>
        private Option<Activation, LicenseError> _activation;
        private LicenseStatus _licenseStatus;

        public IUrlOpenCommand UrlOpenCommand { get; }

        public OfflineActivationViewModel(ITranslationUpdater translationUpdater, ILicenseCheckerBuilder licenseCheckerBuilder, ILicenseStatusHelper licenseStatusHelper, IInteractionRequest interactionRequest, IUrlOpenCommand urlOpenCommand)
            : base(translationUpdater)
        {
            _licenseStatusHelper = licenseStatusHelper;
            _interactionRequest = interactionRequest;
            // With no builder, _offlineActivator stays null.
            _offlineActivator = licenseCheckerBuilder?.GetOfflineActivator();
            _licenseKeySyntaxChecker = new LicenseKeySyntaxChecker();
            _userInput = new UserInput();
            // Starts invalid, so Continue stays disabled until an answer validates.
            _licenseStatus = new LicenseStatus(false, "");
            UrlOpenCommand = urlOpenCommand;
            // CanExecute reads the current status, and LicenseServerAnswer raises
            // CanExecuteChanged after every change.
            ContinueButtonCommand = new DelegateCommand(ContinueExecute, (_) => _licenseStatus.LicenseIsValid);
        }

        public DelegateCommand ContinueButtonCommand { get; }

        public string LicenseKey
        {
            get => _userInput.LicenseKey;
            set
            {
                // The key is stored normalized on the shared input. OfflineActivationString
                // depends on the key, so its change is raised as well.
                _userInput.LicenseKey = _licenseKeySyntaxChecker.NormalizeLicenseKey(value);
                RaisePropertyChanged(nameof(LicenseKey));
                RaisePropertyChanged(nameof(OfflineActivationString));
            }
        }

        public string OfflineActivationString
        {
            get
            {
                // A key with invalid syntax yields the translated error message in place of a
                // request string, so the view still has text to show.
                var syntaxCheckResult = _licenseKeySyntaxChecker.ValidateLicenseKey(LicenseKey);

                if (syntaxCheckResult == ValidationResult.Valid)
                    return _offlineActivator.BuildOfflineActivationString(LicenseKey.Trim());

                return Translation.InvalidLicenseKeySyntax;
            }
        }

        public LicenseStatus LicenseStatus
        {
            get => _licenseStatus;
            private set
            {
                _licenseStatus = value;
                RaisePropertyChanged(nameof(LicenseStatus));
            }
        }

        public string LicenseServerAnswer
        {
            // Write-only. Blank input sets an invalid status with a message and leaves _activation
            // as it was, so an earlier validated activation is kept while Continue is disabled.
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                    LicenseStatus = new LicenseStatus(false, Translation.LicenseServerAnswerIsEmpty);
                else
                {
                    _activation = _offlineActivator.ValidateOfflineActivationString(value);
                    LicenseStatus = _licenseStatusHelper.DetermineLicenseStatus(_activation, Translation);
                }
                ContinueButtonCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsStepRequired(UserInput userInput)
        {
            return userInput.OfflineActivationIsEnabled;
        }

        /// <summary>
        /// Copies the key from the shared input back through the LicenseKey setter, which
        /// normalizes it and refreshes the request string.
        /// </summary>
        public Task ExecuteWorkflowStep(UserInput userInput)
        {
            _userInput = userInput;
            LicenseKey = _userInput.LicenseKey;

            return _taskCompletionSource.Task;
        }

        public CloseButtonAction CloseButton()
        {
            return CloseButtonAction.CloseWithWarning;
        }

        private void ContinueExecute(object o)
        {
            if (!SaveActivationElseNotifyUser())
                return;

            _taskCompletionSource.SetResult(null);
        }

        /// <summary>
        /// MatchSome saves only when the activation holds a value. An error result saves nothing
        /// and still returns true.
        /// </summary>
        private bool SaveActivationElseNotifyUser()
        {
            try
            {
                _activation.MatchSome(a => { _offlineActivator.SaveActivation(a); });
            }
            catch (Exception ex)
            {
                // The message shows the retry prompt, a blank line, and then the exception text.
                var notification = new MessageInteraction(
                    $"{Translation.RetrySavingActivation}{Environment.NewLine}{Environment.NewLine}{ex.Message}",
                    MessageOptions.OK, MessageIcon.Error);

                _interactionRequest.Raise(notification);
                return false;
            }

            return true;
        }
    }
}
