/*
 * Shows the setup error page with a message, the setup log file path and help links. The page is
 * required whenever the setup status is neither Success nor SuccessWithProblems.
 * ExecuteWorkflowStep builds its message from the MSI exit code, while ShowError takes a message
 * from the caller. Both fill LogFile from the setup runner and return the same task from
 * _taskCompletionSource, which nothing in this class completes.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using taldario.PDFCreator.Setup.GUI.Commands;
using taldario.PDFCreator.Setup.GUI.Translations;
using taldario.PDFCreator.Setup.GUI.Workflow;
using taldario.PDFCreator.Setup.Helper.Translations;

namespace taldario.PDFCreator.Setup.GUI.ViewModels
{
    public class ErrorViewModel : TranslatableViewModelBase<ErrorViewTranslation>, IWorkflowViewModel
    {
        private readonly ISetupRunner _setupRunner;
        private readonly ISetupStatusProvider _setupStatusProvider;
        private string _errorMessage;
        private string _logFile;

        private readonly TaskCompletionSource<object> _taskCompletionSource = new TaskCompletionSource<object>();

        public ErrorViewModel(ITranslationUpdater translationUpdater, ISetupStatusProvider setupStatusProvider,
            ISetupRunner setupRunner, IEditionProperties editionProperties, IUrlOpenCommand urlOpenCommand)
            : base(translationUpdater)
        {
            _setupStatusProvider = setupStatusProvider;
            _setupRunner = setupRunner;
            OpenCommand = urlOpenCommand;

            InnoSetupUrl = editionProperties.LegacySetupDownloadUrl;
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        public ICommand OpenCommand { get; }

        public string KnowledgeBaseUrl => "https://support.example/knowledgebase";
        public string InnoSetupUrl { get; }

        public string LogFile
        {
            get => _logFile;
            set => SetProperty(ref _logFile, value);
        }


        public bool IsStepRequired(UserInput userInput)
        {
            // Any status other than the two success values, such as a failure result, makes this
            // page appear.
            var setupStatus = _setupStatusProvider.Status.Result;
            return setupStatus != SetupResult.Success && setupStatus != SetupResult.SuccessWithProblems;
        }

        public Task ExecuteWorkflowStep(UserInput userInput)
        {
            LogFile = _setupRunner.LogFile;
            // The translation formats the MSI exit code into the message, so the user sees which
            // code the installer returned.
            ErrorMessage = Translation.FormatErrorDuringSetup(_setupStatusProvider.Status.MsiExitCode);
            return _taskCompletionSource.Task;
        }

        public Task ShowError(string errorMessage)
        {
            LogFile = _setupRunner.LogFile;
            ErrorMessage = errorMessage;
            return _taskCompletionSource.Task;
        }

        public CloseButtonAction CloseButton()
        {
            return CloseButtonAction.CloseWithoutWarning;
        }
    }
}
