/*
 * The interactive form of the setup workflow. The base class runs the shared steps, and at the
 * install step this subclass opens the main window with the default user input, which then carries
 * out the installation.
 */
using System.Collections.Generic;
using taldario.PDFCreator.Setup.GUI.Helper;
using taldario.PDFCreator.Setup.GUI.Installer;
using taldario.PDFCreator.Setup.GUI.LaunchConditions;
using taldario.PDFCreator.Setup.GUI.Workflow;
using taldario.PDFCreator.Setup.Shared.Helper;

namespace taldario.PDFCreator.Setup.GUI
{
    public class InteractiveSetupWorkflow : SetupWorkflow
    {
        private readonly IMainWindowLauncher _mainWindowLauncher;

        public InteractiveSetupWorkflow(IMainWindowLauncher mainWindowLauncher, ISetupRunner setupRunner,
            IEnumerable<ILaunchCondition> launchConditions, IUserInputHelper userInputHelper,
            IInstallCheckRunner installCheckRunner, IPrinterHelper printerHelper, ISettingsBackup settingsBackup)
            : base(launchConditions, setupRunner, userInputHelper, installCheckRunner, printerHelper, settingsBackup)
        {
            _mainWindowLauncher = mainWindowLauncher;
        }

        /// <summary>
        /// The window is shown modally, so this returns only after it closes. The base class then
        /// runs the install check with the same user input object.
        /// </summary>
        protected override void Install (UserInput userInput)
        {
            _mainWindowLauncher.LaunchMainWindow(userInput);
        }
    }
}
