using System.Threading.Tasks;
using System.Windows.Controls;

namespace taldario.PDFCreator.Setup.GUI.Workflow
{
    /// <summary>
    /// One value per step. The install report sends the integer value of the current step.
    /// </summary>
    public enum WorkflowStep
    {
        CheckForRunningAppsStep,
        StartStep,
        ServiceConfigStep,
        OfflineActivationStep,
        ArchitectSecondChanceStep,
        ProgressStep,
        FinalStep,
        ErrorStep
    }

    public enum CloseButtonAction
    {
        CloseWithWarning,
        CloseWithoutWarning,
        Hidden
    }

    /// <summary>
    /// Unknown until the progress step has run.
    /// </summary>
    public enum SetupResult
    {
        Unknown,
        Success,
        SuccessWithProblems,
        Failed
    }

    public interface IWorkflowViewModel
    {
        bool IsStepRequired(UserInput userInput);

        Task ExecuteWorkflowStep(UserInput userInput);

        CloseButtonAction CloseButton();
    }

    public interface IWorkflowStep
    {
        WorkflowStep StepId { get; }

        IWorkflowViewModel ViewModel { get; }

        UserControl UserControl { get; }

        CloseButtonAction CloseButtonAction { get; }

        bool IsStepRequired(UserInput userInput);

        Task ExecuteStep(UserInput userInput);
    }
}
