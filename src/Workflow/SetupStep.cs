using System;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace taldario.PDFCreator.Setup.GUI.Workflow
{
    /// <summary>
    /// Joins a step's view to its view model. The view is built on first use, with the view model
    /// as its DataContext.
    /// </summary>
    public class SetupStep : IWorkflowStep
    {
        private readonly Lazy<UserControl> _userControl;

        public SetupStep(WorkflowStep stepId, IWorkflowViewModel viewModel, Func<UserControl> createView)
        {
            StepId = stepId;
            ViewModel = viewModel;
            _userControl = new Lazy<UserControl>(() =>
            {
                var view = createView();
                view.DataContext = viewModel;
                return view;
            });
        }

        public WorkflowStep StepId { get; }

        public IWorkflowViewModel ViewModel { get; }

        public UserControl UserControl => _userControl.Value;

        public CloseButtonAction CloseButtonAction => ViewModel.CloseButton();

        public bool IsStepRequired(UserInput userInput) => ViewModel.IsStepRequired(userInput);

        public Task ExecuteStep(UserInput userInput) => ViewModel.ExecuteWorkflowStep(userInput);
    }
}
