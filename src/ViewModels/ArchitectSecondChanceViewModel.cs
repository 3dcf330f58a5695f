/*
 * Runs a workflow page that offers the architect tool again to a user who did not select it, then
 * waits for the user's choice. ExecuteWorkflowStep stores the shared UserInput and returns a task
 * that stays pending. One of the two commands then writes the choice into that UserInput and
 * completes the task, so ExecuteWorkflowStep must run before either command fires.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using taldario.Obsidian;
using taldario.PDFCreator.Setup.GUI.Translations;
using taldario.PDFCreator.Setup.GUI.Workflow;
using taldario.PDFCreator.Setup.Helper.Translations;
using taldario.PDFCreator.Setup.Shared.Helper;

namespace taldario.PDFCreator.Setup.GUI.ViewModels
{
    public class ArchitectSecondChanceViewModel : TranslatableViewModelBase<ArchitectSecondChanceViewTranslation>,
        IWorkflowViewModel
    {
        private readonly IPdfArchitectTool _pdfArchitectTool;
        private readonly TaskCompletionSource<object> _taskCompletionSource = new TaskCompletionSource<object>();
        private UserInput _userInput;

        public ArchitectSecondChanceViewModel(ITranslationUpdater translationUpdater, IPdfArchitectTool pdfArchitectTool)
            : base(translationUpdater)
        {
            _pdfArchitectTool = pdfArchitectTool;
        }

        public ICommand ContinueWithArchitectCommand => new DelegateCommand(ContinueWithArchitect);

        public ICommand ContinueWithoutArchitectCommand => new DelegateCommand(ContinueWithoutArchitect);

        private void ContinueWithoutArchitect(object obj)
        {
            _userInput.PdfArchitectSecondChanceSelection = PdfArchitectSecondChance.Decline;
            _userInput.PdfArchitectIsSelected = false;
            _taskCompletionSource.SetResult(null);
        }

        private void ContinueWithArchitect(object obj)
        {
            _userInput.PdfArchitectIsSelected = true;
            _userInput.PdfArchitectSecondChanceSelection = PdfArchitectSecondChance.Accept;
            _taskCompletionSource.SetResult(null);
        }

        /// <summary>
        /// The page is needed only when the tool is unselected and not already installed. For
        /// example, selected=false with not installed gives true, while either one being true skips
        /// the page.
        /// </summary>
        public bool IsStepRequired(UserInput userInput)
        {
            return !userInput.PdfArchitectIsSelected && !_pdfArchitectTool.IsInstalled();
        }

        public Task ExecuteWorkflowStep(UserInput userInput)
        {
            _userInput = userInput;
            return _taskCompletionSource.Task;
        }

        public CloseButtonAction CloseButton()
        {
            return CloseButtonAction.CloseWithWarning;
        }
    }
}
