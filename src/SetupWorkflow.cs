/*
 * A template for a setup run. Run backs up the settings, loads the MSI, checks the launch
 * conditions and builds default user input holding the current printers. It then installs through
 * the subclass and finally sends the install check with the start time.
 */
using System;
using System.Collections.Generic;
using taldario.PDFCreator.Setup.GUI.Helper;
using taldario.PDFCreator.Setup.GUI.Installer;
using taldario.PDFCreator.Setup.GUI.LaunchConditions;
using taldario.PDFCreator.Setup.GUI.Workflow;
using taldario.PDFCreator.Setup.Shared.Helper;

namespace taldario.PDFCreator.Setup.GUI
{
    public abstract class SetupWorkflow
    {
        private readonly IEnumerable<ILaunchCondition> _launchConditions;
        private readonly IUserInputHelper _userInputHelper;
        private readonly IInstallCheckRunner _installCheckRunner;
        private readonly ISetupRunner _setupRunner;
        private readonly IPrinterHelper _printerHelper;
        private readonly ISettingsBackup _settingsBackup;

        protected SetupWorkflow(IEnumerable<ILaunchCondition> launchConditions, ISetupRunner setupRunner,
            IUserInputHelper userInputHelper, IInstallCheckRunner installCheckRunner, IPrinterHelper printerHelper,
            ISettingsBackup settingsBackup)
        {
            _launchConditions = launchConditions;
            _setupRunner = setupRunner;
            _userInputHelper = userInputHelper;
            _installCheckRunner = installCheckRunner;
            _printerHelper = printerHelper;
            _settingsBackup = settingsBackup;
        }

        public void Run()
        {
            // Taken before the backup and MSI loading, so the reported duration includes them.
            var startTime = DateTime.Now;

            _settingsBackup.StoreSettings();

            // Loads the MSI, so the runner's version string is real from here on. Before this
            // point it reports 0.0.0.
            _setupRunner.InitSetup();

            // A failed condition ends the run with no install and no install check.
            if (!CheckLaunchConditions())
                return;

            var userInput = _userInputHelper.GenerateDefaultUserInput();
            userInput.PrinterList = _printerHelper.GetPdfCreatorPrinters();
            
            Install(userInput);

            // Runs once Install returns, with the same user input object that was passed to it.
            _installCheckRunner.Run(userInput, startTime);
        }

        private bool CheckLaunchConditions()
        {
            // Conditions are checked in enumeration order, and checking stops at the first one
            // that fails. An empty set passes.
            foreach (var launchCondition in _launchConditions)
            {
                if (!launchCondition.CheckCondition())
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Subclasses carry out the actual installation here, using the prepared user input.
        /// </summary>
        protected abstract void Install(UserInput userInput);
    }
}
