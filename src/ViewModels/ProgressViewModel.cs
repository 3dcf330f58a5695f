/*
 * Runs the installation and shows its progress. ExecuteWorkflowStep connects the setup runner's
 * events to the bound CurrentActionName, Progress and ProgressTotal, applies restrictions to the
 * user input, and then awaits RunInstall together with a minimum display delay. RunInstall writes
 * the outcome into the shared setup status that later steps read. An unaccepted installer exit
 * code marks the setup Failed. Otherwise printers are installed when needed, the PdfArchitect tool
 * is installed or copied, settings are restored, and the result becomes Success unless a printer
 * problem set SuccessWithProblems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using taldario.Obsidian.Trigger;
using taldario.PDFCreator.Setup.GUI.Translations;
using taldario.PDFCreator.Setup.GUI.Workflow;
using taldario.PDFCreator.Setup.Helper.Translations;
using taldario.PDFCreator.Setup.Shared.Helper;
using taldario.PDFCreator.Setup.GUI.Helper;
using taldario.PDFCreator.Setup.GUI.Installer;

namespace taldario.PDFCreator.Setup.GUI.ViewModels
{
    public class ProgressViewModel : TranslatableViewModelBase<ProgressViewTranslation>, IWorkflowViewModel
    {
        private UserInput _userInput;
        private readonly IPdfArchitectTool _pdfArchitectTool;
        private readonly ISetupRunner _setupRunner;
        private readonly IPrinterInstaller _printerInstaller;
        private readonly IEditionProperties _editionProperties;
        private readonly ISetupStatusProvider _setupStatusProvider;
        private readonly IUserInputHelper _userInputHelper;
        private int _progress;
        private int _progressTotal;
        /// <summary>
        /// Zero by default, so the page leaves as soon as the install finishes. A subclass can
        /// raise it to keep the page visible longer.
        /// </summary>
        protected TimeSpan MinimumDisplayTime { get; set; } = TimeSpan.Zero;

        private readonly TaskCompletionSource<object> _taskCompletionSource = new TaskCompletionSource<object>();
        private IPrinterHelper _printerHelper;
        private readonly ISettingsBackup _settingsBackup;

        public bool IsRunning { get; private set; } = true;

        public virtual bool ShowAdPanel { get; set; } = false;

        public ProgressViewModel(IPdfArchitectTool pdfArchitectTool, ITranslationUpdater translationUpdater, ISetupRunner setupRunner, IPrinterInstaller printerInstaller, IEditionProperties editionProperties, ISetupStatusProvider setupStatusProvider, IUserInputHelper userInputHelper, IPrinterHelper printerHelper, ISettingsBackup settingsBackup) : base(translationUpdater)
        {
            _pdfArchitectTool = pdfArchitectTool;
            _setupRunner = setupRunner;
            _printerInstaller = printerInstaller;
            _editionProperties = editionProperties;
            _setupStatusProvider = setupStatusProvider;
            _userInputHelper = userInputHelper;
            _printerHelper = printerHelper;
            _settingsBackup = settingsBackup;
        }

        private string _currentActionName = "";

        public string CurrentActionName
        {
            get => _currentActionName;
            set
            {
                // When the runner reports the rollback action text, the display shows the runner's
                // current installer error code in its place.
                if (value != "Rolling back action:")
                    SetProperty(ref _currentActionName, value);
                else
                    SetProperty(ref _currentActionName, _setupRunner.MsiErrorCode.ToString());
            }
        }

        public int Progress
        {
            get => _progress;
            set => SetProperty(ref _progress, value);
        }

        public int ProgressTotal
        {
            get => _progressTotal;
            set => SetProperty(ref _progressTotal, value);
        }

        public bool IsStepRequired(UserInput userInput) => true;

        public virtual async Task ExecuteWorkflowStep(UserInput userInput)
        {
            _userInput = userInput;

            // These handlers are attached again each time this method is called.
            _setupRunner.CurrentActionChanged += (sender, action) => { CurrentActionName = action; };
            _setupRunner.ProgressPercentageChanged += (sender, progress) =>
            {
                Progress = progress.Current;
                ProgressTotal = progress.Total;
            };

            // Restrictions are applied before the install starts, so the runner works with the
            // adjusted input.
            _userInputHelper.ApplyRestrictions(_userInput);

            var setupTask = RunInstall();
            // With a three-second minimum and a one-second install, the step ends after three
            // seconds. A fault in RunInstall propagates through WhenAll to the workflow runner.
            await Task.WhenAll(setupTask, Task.Delay(MinimumDisplayTime));
        }

        public CloseButtonAction CloseButton()
        {
            return CloseButtonAction.Hidden;
        }

        private async Task RunInstall()
        {
            // Windows Installer codes: 0 is success, and 1641 and 3010 are success with a reboot
            // started or required. Any other code counts as failure.
            var acceptedResultCodes = new[] {0, 1641, 3010};

            SetupStatus status = _setupStatusProvider.Status;
            // Reset to Unknown before running. IsCompleted is set once the runner returns, even
            // when the code is then rejected.
            status.ErrorReason = SetupStatus.ExitReason.Unknown;

            await _setupRunner.RunInstall(_userInput);
            status.IsCompleted = true;

            int resultCode = _setupRunner.MsiErrorCode;
            if (!acceptedResultCodes.Contains(resultCode))
            {
                status.MsiExitCode = resultCode;
                status.ErrorReason = SetupStatus.ExitReason.GenericMsiError;
                status.Result = SetupResult.Failed;
                _taskCompletionSource.SetResult(null);
                return;
            }

            // Printers the user listed that are not yet present; for example, a list of A and B
            // with A installed gives B. The printer installer runs when the edition installs a
            // printer or anything is missing, with progress set to 90.
            var missingPrinters = MissingPrintersList().ToList();
            if (_editionProperties.InstallPrinter || missingPrinters.Any())
            {
                CurrentActionName = Translation.InstallingPrinter;
                Progress = 90;
                if (!await _printerInstaller.InstallOrUpdatePrinterIfRequired(_userInput.InstallDirectory, missingPrinters))
                {
                    // A printer failure does not fail the setup. It downgrades the result to
                    // SuccessWithProblems and records exit code -1.
                    status.MsiExitCode = -1;
                    status.ErrorReason = SetupStatus.ExitReason.PrinterError;
                    status.Result = SetupResult.SuccessWithProblems;
                }
            }

            if (_userInput.PdfArchitectIsSelected)
                _pdfArchitectTool.CopyAndInstallInBackground(_userInput);
            else
                _pdfArchitectTool.CopyInstallerToInstallDir(_userInput);

            _settingsBackup.RestoreSettings();

            Progress = ProgressTotal;
            CurrentActionName = Translation.SetupSuccessful;

            // Keeps SuccessWithProblems from the printer step; any other state becomes Success.
            if(status.Result != SetupResult.SuccessWithProblems)
                status.Result = SetupResult.Success;

            _taskCompletionSource.SetResult(null);
        }

        private IEnumerable<string> MissingPrintersList()
        {
            var setupPrinters = _printerHelper.GetPdfCreatorPrinters();

            return _userInput.PrinterList.Except(setupPrinters);
        }
    }
}
