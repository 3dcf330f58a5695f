/*
 * View model for the first setup page, where the user picks the language, install directory,
 * optional components, proxy and license key. The bound properties read and write a UserInput
 * object that the workflow hands over in ExecuteWorkflowStep, which returns a task that completes
 * only after StartInstall passes the license and path checks. Changing the key or the proxy
 * rebuilds or reruns the license check, whose outcome lands in LicenseStatus and _activation and
 * is saved during the final check. While the page is shown, OnLoaded runs an update check that is
 * cancelled once installation starts, and exits the process when that check returns true.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Optional;
using taldario.LicenseValidator.Interface;
using taldario.LicenseValidator.Interface.Data;
using taldario.LicenseValidator.Interface.Tools;
using taldario.Obsidian;
using taldario.Obsidian.Interaction.DialogInteractions;
using taldario.Obsidian.Trigger;
using taldario.PDFCreator.Setup.GUI.Commands;
using taldario.PDFCreator.Setup.GUI.Interactions;
using taldario.PDFCreator.Setup.GUI.Manager;
using taldario.PDFCreator.Setup.GUI.Translations;
using taldario.PDFCreator.Setup.GUI.Workflow;
using taldario.PDFCreator.Setup.Helper.Translations;
using SystemInterface;
using SystemInterface.IO;

namespace taldario.PDFCreator.Setup.GUI.ViewModels
{
    public class StartViewModel : TranslatableViewModelBase<StartViewTranslation>, IWorkflowViewModel
    {
        private readonly IEditionProperties _editionProperties;
        private readonly ILicenseCheckerBuilder _licenseCheckerBuilder;
        /// <summary>
        /// Normalizes and validates the key format locally, before any activation request is made.
        /// </summary>
        private readonly LicenseKeySyntaxChecker _licenseKeySyntaxChecker = new LicenseKeySyntaxChecker();
        private readonly ITranslationHelper _translationHelper;
        private readonly IInteractionInvoker _interactionInvoker;
        private readonly ILicenseStatusHelper _licenseStatusHelper;
        private readonly ISetupStatusProvider _setupStatusProvider;
        private readonly IUpdateManager _updateManager;
        private readonly IDirectory _directory;
        private readonly IEnvironment _environment;
        private readonly IInteractionRequest _interactionRequest;
        /// <summary>
        /// StartInstall completes it once both checks pass. ExecuteWorkflowStep returns its task,
        /// and StartView_OnLoaded waits on it to cancel the update check.
        /// </summary>
        private readonly TaskCompletionSource<object> TaskCompletionSource = new TaskCompletionSource<object>();
        /// <summary>
        /// ExecuteWorkflowStep replaces it with the workflow's object. Until then, property setters
        /// write into this default instance.
        /// </summary>
        private UserInput _userInput = new UserInput();
        /// <summary>
        /// It stays null while licensing is disabled or before UpdateLicenseChecker has run, and
        /// CheckLicenseKey then does nothing.
        /// </summary>
        private ILicenseChecker _licenseChecker;
        /// <summary>
        /// Holds the result of the last online activation, either an Activation or a LicenseError.
        /// FinalLicenseCheck saves it only in the Activation case.
        /// </summary>
        private Option<Activation, LicenseError> _activation;

        private LicenseStatus _licenseStatus;

        public StartViewModel(IEditionProperties editionProperties, ITranslationUpdater translationUpdater,
            ITranslationHelper translationHelper, ILicenseCheckerBuilder licenseCheckerBuilder,
            IInteractionRequest interactionRequest, IInteractionInvoker interactionInvoker, IPdfArchitectTool architectTool,
            ILicenseStatusHelper licenseStatusHelper, IUrlOpenCommand urlOpenCommand, IUpdateManager updateManager, IDirectory directory, IEnvironment environment, ISetupStatusProvider setupStatusProvider) : base(translationUpdater)
        {
            _editionProperties = editionProperties;
            _translationHelper = translationHelper;
            _licenseCheckerBuilder = licenseCheckerBuilder;
            _interactionRequest = interactionRequest;
            _interactionInvoker = interactionInvoker;
            _licenseStatusHelper = licenseStatusHelper;
            _setupStatusProvider = setupStatusProvider;
            _updateManager = updateManager;
            _directory = directory;
            _environment = environment;

            // The architect option is offered only when the edition allows it and the tool is not
            // already installed.
            ShowPdfArchitect = _editionProperties.OfferPdfArchitect && !architectTool.IsInstalled();
            UrlOpenCommand = urlOpenCommand;

            ToggleAdvancedOptionsCommand = new DelegateCommand(ToggleAdvancedOptionsExecute);
            SelectInstallDirectoryCommand = new DelegateCommand(SelectInstallDirectoryCommandExecute);
            ProxySettingsCommand = new AsyncCommand(ProxySettingsExecute);
            CheckLicenseKeyCommand = new AsyncCommand(CheckLicenseKey);
            StartInstallCommand = new AsyncCommand(StartInstall);

            Languages = _translationHelper.GetAvailableLanguages();
            // An EmptyLicenseCheckerBuilder marks an edition without license keys, and every
            // license step is skipped then.
            LicenseCheckIsEnabled = !(_licenseCheckerBuilder is EmptyLicenseCheckerBuilder);
            LicenseStatus = new LicenseStatus(false, Translation.PleaseEnterLicenseKey);
        }

        public IAsyncCommand StartInstallCommand { get; }

        public IAsyncCommand ProxySettingsCommand { get; }

        public ICommand SelectInstallDirectoryCommand { get; }

        public ICommand ToggleAdvancedOptionsCommand { get; }

        public bool ExpandAdvancedOptions { get; set; }

        public bool ShowPdfArchitect { get; }
        public bool ShowHotFolder => _editionProperties.OfferHotFolder;
        public bool ShowImages2Pdf => _editionProperties.OfferImages2Pdf;
        public bool ShowProxyConfig => _editionProperties.ShowProxyConfig;
        public bool LicenseCheckIsEnabled { get; }
        public bool IsUpdate => _setupStatusProvider.Status.IsUpdate;

        public string CurrentLanguage
        {
            get => _translationHelper.CurrentLanguage.NativeName;
            // The language is applied first and its ISO code is then read back from the helper.
            // UserInput therefore stores the code of the language actually set, not the raw value.
            set
            {
                _translationHelper.SetLanguage(value);
                _userInput.LanguageIso2LetterCode = _translationHelper.CurrentLanguage.Iso2;
                RaisePropertyChanged(nameof(CurrentLanguage));
            }
        }

        public IEnumerable<Language> Languages { get; private set; }

        public bool DesktopShortcutIsSelected
        {
            get => _userInput.DesktopShortcutIsSelected;
            set
            {
                _userInput.DesktopShortcutIsSelected = value;
                RaisePropertyChanged(nameof(DesktopShortcutIsSelected));
            }
        }

        public string InstallDirectory
        {
            get => _userInput.InstallDirectory;
            set
            {
                // Trailing backslashes are trimmed except on a drive root. For example, C:\ stays
                // as is, while D:\Tools\ becomes D:\Tools.
                if (!value.EndsWith(":\\"))
                    value = value.TrimEnd('\\');
                // The fixed folder name is appended unless the path already ends with it. D:\Tools
                // gains it as a subfolder, while a path already ending in that name is kept.
                if (!value.EndsWith("PDFCreator"))
                    value = PathSafe.Combine(value, "PDFCreator");

                _userInput.InstallDirectory = value;
                RaisePropertyChanged(nameof(InstallDirectory));
            }
        }

        public string InstallButtonText => IsUpdate ? Translation.Update : Translation.Install;

        public string LicenseKey
        {
            get => _userInput.LicenseKey;
            set
            {
                // The key is normalized before it is compared. Input that differs from the stored
                // key only in what normalization removes causes no new check.
                value = _licenseKeySyntaxChecker.NormalizeLicenseKey(value);

                if (_userInput.LicenseKey == value)
                    return;

                _userInput.LicenseKey = value;
                // Each real change starts a new check, and its result arrives later through
                // LicenseStatus.
                CheckLicenseKeyCommand.Execute(null);

                RaisePropertyChanged(nameof(LicenseKey));
            }
        }

        public bool PdfArchitectIsSelected
        {
            get => _userInput.PdfArchitectIsSelected;
            set
            {
                _userInput.PdfArchitectIsSelected = value;
                RaisePropertyChanged(nameof(PdfArchitectIsSelected));
            }
        }

        public bool Images2PdfIsSelected
        {
            get => _userInput.Images2PdfIsSelected;
            set
            {
                _userInput.Images2PdfIsSelected = value;
                RaisePropertyChanged(nameof(Images2PdfIsSelected));
            }
        }

        public bool HotFolderIsSelected
        {
            get => _userInput.HotFolderIsSelected;
            set
            {
                _userInput.HotFolderIsSelected = value;
                RaisePropertyChanged(nameof(HotFolderIsSelected));
            }
        }

        /// <summary>
        /// Rebuilds the checker from the user input, which also carries the proxy settings, so
        /// later activations use the current values. It does nothing when licensing is disabled.
        /// </summary>
        private void UpdateLicenseChecker(UserInput userInput)
        {
            if (!LicenseCheckIsEnabled)
                return;

            _licenseChecker = _licenseCheckerBuilder.GetLicenseChecker(userInput);
        }

        /// <summary>
        /// The dialog opens at the current directory. Only a confirmed selection is assigned, and
        /// it passes through the InstallDirectory setter, which may append the fixed folder name.
        /// </summary>
        private void SelectInstallDirectoryCommandExecute(object obj)
        {
            var folderBrowserInteraction = new FolderBrowserInteraction
            {
                Description = Translation.SelectSetupInstallDirectory,
                SelectedPath = InstallDirectory
            };

            _interactionInvoker.Invoke(folderBrowserInteraction);

            if (folderBrowserInteraction.Success)
                InstallDirectory = folderBrowserInteraction.SelectedPath;
        }

        /// <summary>
        /// The dialog works on copies of the proxy fields. Only on success are they written back,
        /// the checker rebuilt with them and the key checked again.
        /// </summary>
        private async Task ProxySettingsExecute(object obj)
        {
            var proxy = new ProxySettingsInteraction(_userInput.ProxyAddress, _userInput.ProxyUsername,
                _userInput.ProxyPassword);
            await _interactionRequest.RaiseAsync(proxy);
            if (proxy.Success)
            {
                _userInput.ProxyAddress = proxy.Address;
                _userInput.ProxyUsername = proxy.Username;
                _userInput.ProxyPassword = proxy.Password;
                UpdateLicenseChecker(_userInput);
                CheckLicenseKeyCommand.Execute(null);
            }
        }

        /// <summary>
        /// The license check runs before the path check, and either one can stop installation.
        /// Completing the task releases the task that ExecuteWorkflowStep returned.
        /// </summary>
        private async Task StartInstall(object o)
        {
            if (!await FinalLicenseCheck())
                return;

            if (!await CheckInstallPathAccess())
                return;

            TaskCompletionSource.SetResult(null);
        }

        private async Task<bool> FinalLicenseCheck()
        {
            // With offline activation or an edition without licensing, the online result is not
            // consulted at all.
            if (OfflineActivationIsEnabled || !LicenseCheckIsEnabled)
                return true;

            // A key that is still being checked also counts as not valid, because CheckLicenseKey
            // first sets a non-valid "checking" status.
            if (!LicenseStatus.LicenseIsValid)
            {
                var invalidLicenseMessage = new MessageInteraction(Translation.LicenseActivationFailed,
                    MessageOptions.OK, MessageIcon.Warning);
                await _interactionRequest.RaiseAsync(invalidLicenseMessage);
                return false;
            }

            try
            {
                // MatchSome runs the save only when _activation holds an Activation.
                _activation.MatchSome(a => _licenseChecker.SaveActivation(a));
            }
            catch (Exception ex)
            {
                // Shows the exception text after a blank line and keeps the user on the page.
                var invalidLicenseMessage =
                    new MessageInteraction(
                        Translation.RetrySavingActivation + Environment.NewLine + Environment.NewLine + ex.Message,
                        MessageOptions.OK, MessageIcon.Error);
                _interactionRequest.Raise(invalidLicenseMessage);
                return false;
            }

            return true;
        }

        private async Task<bool> CheckInstallPathAccess()
        {
            try
            {
                // Probes write access by creating and removing a subfolder named temp under the
                // target. Any exception, such as missing rights, is shown and blocks installation.
                var fileName = PathSafe.Combine(InstallDirectory, "temp");
                _directory.CreateDirectory(fileName);
                _directory.Delete(fileName);

                return true;
            }
            catch (Exception ex)
            {
                var invalidPath = new MessageInteraction(Translation.NoAccessToPath + ex.Message,
                    MessageOptions.OK, MessageIcon.Error);
                await _interactionRequest.RaiseAsync(invalidPath);

                return false;
            }
        }

        public bool OfflineActivationIsEnabled
        {
            get => _userInput.OfflineActivationIsEnabled;
            set
            {
                _userInput.OfflineActivationIsEnabled = value;
                RaisePropertyChanged(nameof(OfflineActivationIsEnabled));
                RaisePropertyChanged(nameof(InstallButtonText));
            }
        }

        public AsyncCommand CheckLicenseKeyCommand { get; }

        private async Task CheckLicenseKey(object o)
        {
            // A null checker means licensing is off or Init has not run yet.
            if (_licenseChecker == null)
                return;

            // The order is empty key, then syntax, then online activation. Each earlier failure
            // sets a translated status and skips the network call.
            if (string.IsNullOrEmpty(LicenseKey))
            {
                LicenseStatus = new LicenseStatus(false, Translation.PleaseEnterLicenseKey);
                return;
            }

            if (_licenseKeySyntaxChecker.ValidateLicenseKey(LicenseKey) != ValidationResult.Valid)
            {
                LicenseStatus = new LicenseStatus(false, Translation.InvalidLicenseKeySyntax);
                return;
            }

            LicenseStatus = new LicenseStatus(false, Translation.CheckingLicenseKey);

            // The activation runs on a worker thread so the page stays responsive. The awaited
            // result comes back to the caller's context, where LicenseStatus is set.
            _activation = await Task.Run(() => _licenseChecker.ActivateWithKey(LicenseKey));
            // The helper turns the Activation or LicenseError into the displayed status, using the
            // current translation.
            LicenseStatus = _licenseStatusHelper.DetermineLicenseStatus(_activation, Translation);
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

        public ICommand UrlOpenCommand { get; }

        private void ToggleAdvancedOptionsExecute(object obj)
        {
            // The auto-property does not notify, so the change is raised here by hand. Opening the
            // options once sets UserOpenedAdvancedSettings, and closing them does not reset it.
            ExpandAdvancedOptions = !ExpandAdvancedOptions;
            RaisePropertyChanged(nameof(ExpandAdvancedOptions));

            if (ExpandAdvancedOptions)
                _userInput.UserOpenedAdvancedSettings = true;
        }

        /// <summary>
        /// Adopts the workflow's UserInput, refreshes all bindings from it, and returns a task that
        /// stays pending until StartInstall completes it.
        /// </summary>
        public Task ExecuteWorkflowStep(UserInput userInput)
        {
            _userInput = userInput;
            Init();
            return TaskCompletionSource.Task;
        }

        /// <summary>
        /// The page is shown in every run, whatever the input.
        /// </summary>
        public bool IsStepRequired(UserInput userInput)
        {
            return true;
        }

        /// <summary>
        /// Each value is assigned through its property setter, so change notifications are raised.
        /// The setters also rewrite some values: the directory may gain the fixed folder name, and
        /// the language is stored as the helper's ISO code.
        /// </summary>
        private void Init()
        {
            //For convenience we want to restore the old language, install directory and checkboxes if the user
            //decides to rerun the setup
            CurrentLanguage = _userInput.LanguageIso2LetterCode;
            InstallDirectory = _userInput.InstallDirectory;
            DesktopShortcutIsSelected = _userInput.DesktopShortcutIsSelected;

            PdfArchitectIsSelected = _userInput.PdfArchitectIsSelected;
            HotFolderIsSelected = _userInput.HotFolderIsSelected;
            Images2PdfIsSelected = _userInput.Images2PdfIsSelected;
            OfflineActivationIsEnabled = _userInput.OfflineActivationIsEnabled;

            if (LicenseCheckIsEnabled)
            {
                // The checker must exist before the saved key can be read from it.
                UpdateLicenseChecker(_userInput);

                //Without a preserved license key, use the saved one and check it
                if (string.IsNullOrWhiteSpace(_userInput.LicenseKey))
                    _userInput.LicenseKey = _licenseChecker.GetSavedLicenseKey().ValueOr("");

                ReEvaluateLicenseKey();
            }
        }

        /// <summary>
        /// A placeholder of three spaces is written straight into UserInput, so the setter finds
        /// the restored key different and always runs a check. For example, with stored key K the
        /// field becomes three spaces, and then LicenseKey = K stores K and starts the check.
        /// </summary>
        private void ReEvaluateLicenseKey()
        {
            if (LicenseCheckIsEnabled)
            {
                //Force the PropertyChange event to update the checker
                var keyTemp = _userInput.LicenseKey;
                _userInput.LicenseKey = "   ";
                LicenseKey = keyTemp;
            }
        }

        public CloseButtonAction CloseButton()
        {
            // Closing this page asks the user for confirmation first.
            return CloseButtonAction.CloseWithWarning;
        }

        /// <summary>
        /// A background task waits for installation to start and then cancels the token, so the
        /// update check stops once the user proceeds. When the check returns true, the process
        /// exits with code 0.
        /// </summary>
        public async Task StartView_OnLoaded()
        {
            var cts = new CancellationTokenSource();

            Task.Run(async () =>
            {
                await TaskCompletionSource.Task;
                cts.Cancel();
            });

            if (await _updateManager.CheckAndMaybeInstallUpdate(cts.Token))
                _environment.Exit(0);
        }

        /// <summary>
        /// A language switch changes the button text and the status message. The key is checked
        /// again so that LicenseStatus is rebuilt in the new language.
        /// </summary>
        protected override void OnTranslationChanged()
        {
            RaisePropertyChanged(nameof(InstallButtonText));
            ReEvaluateLicenseKey();
        }
    }
}
