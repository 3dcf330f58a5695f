/*
 * Drives the setup window. Run walks the injected workflow steps in their given order and skips
 * those whose IsStepRequired returns false. For each remaining step it records the step in the
 * shared setup status, applies the step's close-button mode and content, and awaits its completion
 * before moving on. All steps receive the same UserInput object, so each step sees what earlier
 * steps wrote. An exception from a step switches to the error step when one is available;
 * otherwise the exception propagates. Closing is reported through ClosingRequest for the window to
 * act on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using taldario.Obsidian;
using taldario.Obsidian.Trigger;
using taldario.PDFCreator.Setup.GUI.Interactions;
using taldario.PDFCreator.Setup.GUI.Translations;
using taldario.PDFCreator.Setup.GUI.Workflow;
using taldario.PDFCreator.Setup.Helper;
using taldario.PDFCreator.Setup.Helper.Translations;

namespace taldario.PDFCreator.Setup.GUI.ViewModels
{
    public class MainWindowViewModel : TranslatableViewModelBase<MainWindowTranslation>
    {
        private readonly IPDFCreatorVersionHelper _versionHelper;
        private readonly ISetupStatusProvider _setupStatusProvider;

        public IInteractionRequest InteractionRequest { get; }

        private UserControl _content;
        private UserInput _userInput;

        private IList<IWorkflowStep> _steps;

        private CloseButtonAction _closeButtonAction;
        private bool _showCloseButton;

        public MainWindowViewModel(ITranslationUpdater translationUpdater, IPDFCreatorVersionHelper versionHelper,
            IEnumerable<IWorkflowStep> workflowSteps, IInteractionRequest interactionRequest, ISetupStatusProvider setupStatusProvider) : base(translationUpdater)
        {
            _versionHelper = versionHelper;
            _setupStatusProvider = setupStatusProvider;
            // Materialized once, so the loop in Run and the lookup in ShowError work on the same
            // step instances.
            _steps = workflowSteps.ToList();
            InteractionRequest = interactionRequest;
            _userInput = new UserInput();
        }

        public string SetupVersion => $@"PDFCreator {_versionHelper.FormatWithThreeDigits()}";

        public event EventHandler ClosingRequest;

        public bool ShowCloseButton
        {
            // The getter derives visibility from the current close mode; the setter only updates
            // the backing field and raises the change notification.
            get => CloseButtonAction != CloseButtonAction.Hidden;
            set => SetProperty(ref _showCloseButton, value);
        }

        /// <summary>
        /// A new command is built on each read. It refuses to execute while the current mode is
        /// Hidden.
        /// </summary>
        public ICommand CloseWindowCommand => new DelegateCommand(CloseWindow, _ => CloseButtonAction != CloseButtonAction.Hidden);

        private async void CloseWindow(object o)
        {
            // Only CloseWithWarning asks the user first; a No answer leaves the window and the
            // running step untouched. Every other mode raises the request at once.
            if (CloseButtonAction == CloseButtonAction.CloseWithWarning)
            {
                var interaction = new MessageInteraction(Translation.CloseAndCancel,
                    MessageOptions.YesNo, MessageIcon.Question);

                await InteractionRequest.RaiseAsync(interaction);

                if (interaction.Response == MessageResponse.Yes)
                    ClosingRequest?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                ClosingRequest?.Invoke(o, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Setting the mode also pushes the derived ShowCloseButton value, so bindings on both
        /// properties refresh.
        /// </summary>
        private CloseButtonAction CloseButtonAction
        {
            get => _closeButtonAction;
            set
            {
                SetProperty(ref _closeButtonAction, value);
                ShowCloseButton = value != CloseButtonAction.Hidden;
            }
        }

        public UserControl ContentWindow
        {
            get => _content;
            set => SetProperty(ref _content, value);
        }

        /// <summary>
        /// Returns false when no error step with an ErrorViewModel is registered, or when showing
        /// it throws, and Run then rethrows the original exception. Otherwise it shows the error
        /// step and waits for it to finish.
        /// </summary>
        private async Task<bool> ShowError(Exception ex)
        {
            try
            {
                var errorStep = _steps.FirstOrDefault(s => s.StepId == WorkflowStep.ErrorStep);

                if (!(errorStep?.ViewModel is ErrorViewModel vm))
                    return false;

                CloseButtonAction = errorStep.CloseButtonAction;
                ContentWindow = errorStep.UserControl;
                await vm.ShowError(ex.ToString());
                return true;
            }
            catch
            {
                return false;
            }
        }

        public async Task Run(UserInput userInput)
        {
            _userInput = userInput;
            try
            {
                foreach (var step in _steps)
                {
                    if (!step.IsStepRequired(_userInput))
                        continue;

                    // Recorded before the step runs, so the status names the step that was active
                    // if that step throws.
                    _setupStatusProvider.Status.CurrentStep = step.StepId;

                    CloseButtonAction = step.CloseButtonAction;
                    ContentWindow = step.UserControl;
                    await step.ExecuteStep(_userInput);
                }
            }
            catch (Exception ex)
            {
                // The bare throw keeps the original exception and its stack trace.
                if (!await ShowError(ex))
                    throw;
            }
        }
    }
}
