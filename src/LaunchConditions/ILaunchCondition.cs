namespace taldario.PDFCreator.Setup.GUI.LaunchConditions
{
    public interface ILaunchCondition
    {
        /// <summary>
        /// False stops the setup before any step is shown.
        /// </summary>
        bool CheckCondition();
    }
}
