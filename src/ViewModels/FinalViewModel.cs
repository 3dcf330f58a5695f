/*
 * Backs the last page of the setup wizard, which appears only when the shared setup status reports
 * Success or SuccessWithProblems. The workflow runner awaits the task from ExecuteWorkflowStep.
 * That task stays pending until StartPDFCreatorCommand completes it. The user guide and priority
 * support commands open content without ending the step. ExecuteWorkflowStep has to run before any
 * command, because every command reads the stored UserInput.
 */
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using taldario.Obsidian;
using taldario.PDFCreator.Setup.GUI.Commands;
using taldario.PDFCreator.Setup.GUI.Translations;
using taldario.PDFCreator.Setup.GUI.Workflow;
using taldario.PDFCreator.Setup.Helper;
using taldario.PDFCreator.Setup.Helper.Translations;

namespace taldario.PDFCreator.Setup.GUI.ViewModels
{
    public class FinalViewModel : TranslatableViewModelBase<FinalViewTranslation>, IWorkflowViewModel
    {
        /// <summary>
        /// Set by ExecuteWorkflowStep. It is protected so a subclass can assign it before calling
        /// the base method.
        /// </summary>
        protected UserInput UserInput;

        /// <summary>
        /// Completed only by StartPDFCreatorExecute. TrySetResult lets that command run again after
        /// the step has ended without throwing.
        /// </summary>
        private readonly TaskCompletionSource<object> _taskCompletionSource = new TaskCompletionSource<object>();
        private readonly IPDFCreatorVersionHelper _versionHelper;
        private readonly IEditionProperties _editionProperties;
        private ISetupStatusProvider _setupStatusProvider;
        private readonly IProcessStarter _processStarter;

        public FinalViewModel(ITranslationUpdater translationUpdater, IUrlOpenCommand urlOpenCommand,
            IPDFCreatorVersionHelper versionHelper, IEditionProperties editionProperties, ISetupStatusProvider setupStatusProvider, IProcessStarter processStarter) : base(translationUpdater)
        {
            _setupStatusProvider = setupStatusProvider;
            _processStarter = processStarter;
            _versionHelper = versionHelper;
            _editionProperties = editionProperties;

            UrlOpenCommand = urlOpenCommand;

            StartPDFCreatorCommand = new DelegateCommand(StartPDFCreatorExecute);
            OpenUserGuideCommand = new DelegateCommand(OpenUserGuideExecute);
            // Priority support can be clicked only when the edition carries a non-empty support
            // key.
            PrioritySupportCommand = new DelegateCommand(PrioritySupportExecute, PrioritySupportCanExecute);
        }

        /// <summary>
        /// Subclasses override this to reserve a banner area; the base page has none.
        /// </summary>
        public virtual bool ShowBanner => false;

        /// <summary>
        /// The passed input is ignored: the decision rests on the status that earlier steps wrote,
        /// so a Failed or any other result skips this page.
        /// </summary>
        public bool IsStepRequired(UserInput userInput)
        {
            var setupStatus = _setupStatusProvider.Status;
            switch (setupStatus.Result)
            {
                case SetupResult.Success:
                case SetupResult.SuccessWithProblems:
                    return true;

                default:
                    return false;
            }
        }

        public virtual Task ExecuteWorkflowStep(UserInput userInput)
        {
            UserInput = userInput;

            return _taskCompletionSource.Task;
        }

        public CloseButtonAction CloseButton()
        {
            return CloseButtonAction.CloseWithoutWarning;
        }

        public ICommand StartPDFCreatorCommand { get; private set; }

        public ICommand UrlOpenCommand { get; private set; }

        public ICommand OpenUserGuideCommand { get; private set; }

        public ICommand PrioritySupportCommand { get; private set; }

        /// <summary>
        /// Starting the program is best effort. A failed start, or a null UserInput or install
        /// directory, is swallowed, and the step still completes so the wizard can finish.
        /// </summary>
        private void StartPDFCreatorExecute(object o)
        {
            try
            {
                string installExe = Path.Combine(UserInput.InstallDirectory, "PDFCreator.exe");
                _processStarter.StartUnelevated(installExe);
            }
            catch { }

            _taskCompletionSource.TrySetResult(null);
        }

        /// <summary>
        /// Chooses the German help file when the language code is "de" in any casing, and the
        /// English file otherwise. Failures, including a null language code, are swallowed and the
        /// step stays open.
        /// </summary>
        private void OpenUserGuideExecute(object o)
        {
            try
            {
                string chmFile = Path.Combine(UserInput.InstallDirectory, "PDFCreator_english.chm");
                if (UserInput.LanguageIso2LetterCode.ToLower() == "de")
                    chmFile = Path.Combine(UserInput.InstallDirectory, "PDFCreator_german.chm");
                _processStarter.StartUnelevated(chmFile);
            }
            catch { }
        }

        private void PrioritySupportExecute(object obj)
        {
            var url = BuildUrl(UserInput);
            UrlOpenCommand.Execute(url);
        }

        /// <summary>
        /// The query values are appended as they are, without URL encoding. The license key comes
        /// from the user's input and may be empty.
        /// </summary>
        private string BuildUrl(UserInput userInput)
        {
            var version = GetNormalizedVersionString();
            var licenseKey = userInput.LicenseKey;
            var editionKey = _editionProperties.PrioritySupportKey;

            return "https://go.example/priority-support?edition=" + editionKey + "&version=" + version + "&license_key=" + licenseKey;
        }

        /// <summary>
        /// Turns the formatted version into one token. For example, "1.2.3 (4)" becomes "1.2.3__4_"
        /// after the replacements, then "1.2.3_4_" after the double underscore is collapsed, then
        /// "1.2.3_4" after trimming.
        /// </summary>
        private string GetNormalizedVersionString()
        {
            var result = _versionHelper.FormatWithBuildNumber();

            result = result.Replace(" ", "_");
            result = result.Replace("(", "_");
            result = result.Replace(")", "_");
            result = result.Replace("__", "_");
            result = result.Trim('_');

            return result;
        }

        private bool PrioritySupportCanExecute(object obj)
        {
            return !string.IsNullOrEmpty(_editionProperties.PrioritySupportKey);
        }
    }
}
