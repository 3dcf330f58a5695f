/*
 * Builds an install-check report at the end of setup, sends it, and passes the returned install id
 * on to the PDF Architect tool. Run takes the language, update flag, component choices, exit
 * status and elapsed seconds from the user input and the shared setup status. It packs them into
 * InstallCheckProperties and SetupRuntimeProperties and hands both to InstallCheckHelper. Every
 * exception is swallowed unless a debugger is attached, so a failed report does not stop the
 * setup.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using taldario.PDFCreator.Setup.GUI.Helper;
using taldario.PDFCreator.Setup.GUI.Properties;
using taldario.PDFCreator.Setup.GUI.Workflow;
using taldario.PDFCreator.Setup.Helper;
using taldario.PDFCreator.Setup.Shared.Helper;
using taldario.PDFCreator.Setup.Shared.Interfaces;

namespace taldario.PDFCreator.Setup.GUI
{
    public class InstallCheckRunner : IInstallCheckRunner
    {
        private readonly ISetupStatusProvider _setupStatusProvider;
        private readonly IEditionProperties _editionProperties;
        private readonly IPDFCreatorVersionHelper _versionHelper;
        private readonly IPdfArchitectTool _pdfArchitectTool;

        public InstallCheckRunner(ISetupStatusProvider setupStatusProvider,
            IEditionProperties editionProperties, IPDFCreatorVersionHelper versionHelper, IPdfArchitectTool pdfArchitectTool)
        {
            _setupStatusProvider = setupStatusProvider;
            _editionProperties = editionProperties;
            _versionHelper = versionHelper;
            _pdfArchitectTool = pdfArchitectTool;
        }

        /// <summary>
        /// A null startTime is reported as a duration of 0 seconds.
        /// </summary>
        public void Run(UserInput userInput, DateTime? startTime)
        {
            try {
                var status = _setupStatusProvider.Status;
                var isoLanguageCode = userInput.LanguageIso2LetterCode;
                var isUpdate = status.IsUpdate;
                var pdfArchitectSelected = userInput.PdfArchitectIsSelected;
                var acrobatIsPresent = false;
                var showingAdvancedOptions = userInput.UserOpenedAdvancedSettings;
                // Derived from the final shared status, as described on GetExitStatus below.
                var exitStatus = this.GetExitStatus(status);
                var exitReason = InstallCheckHelper.ExitReason.None;
                // The enum value of the step setup had reached is sent as its integer.
                var initialMessageHandling = (int)_setupStatusProvider.Status.CurrentStep;
                // The value is truncated, not rounded. For example, a start 95.6 seconds ago gives
                // 95.
                var installDurationS = startTime == null
                    ? 0
                    : (int)(DateTime.Now - startTime.Value).TotalSeconds;
                // Always sent as 3, because nothing here counts navigations.
                var numberOfRecentMainWindowNavigation = 3;
                var setupComponents = this.GetSetupComponents(userInput);
                var campaign = Resources.Campaign;
                var installCheckProperties = new InstallCheckProperties(
                    _editionProperties.InstallCheckProductID, _versionHelper.GetApplicationVersion(),
                    isoLanguageCode,
                    string.Empty,
                    string.Empty,
                    campaign, isUpdate, pdfArchitectSelected, userInput.PdfArchitectSecondChanceSelection, acrobatIsPresent,
                    showingAdvancedOptions, exitStatus, initialMessageHandling, installDurationS,
                    numberOfRecentMainWindowNavigation, exitReason);
                // The selected components are joined with commas. For example, PDF Architect and
                // hot folder give "PDFARCHITECT,HOTFOLDER", and no selection gives an empty
                // string.
                var runtimeProperties = new SetupRuntimeProperties(userInput.ProxyAddress, userInput.ProxyUsername,
                    userInput.ProxyPassword, string.Join(",", setupComponents), SetupMode.Install,
                    Environment.Is64BitOperatingSystem, new Tools(), new Kernel32());
                var installCheckResult = new InstallCheckHelper(runtimeProperties, new WebRequestSender(), NLogLogger.CreateLogger()).RunInstallCheck(installCheckProperties);
                // The same campaign is reused here. The install id from the check result gets the
                // prefix "pdfc_".
                PdfArchitectParameters cmpParameters = new PdfArchitectParameters(campaign, "pdfc_" + installCheckResult.InstallId, _setupStatusProvider.Status.IsUpdate);
                this._pdfArchitectTool.SetCmpValues(cmpParameters);
            }
            catch {
                // Rethrowing only under a debugger makes failures visible while debugging. In
                // normal runs they are dropped without any report.
                if (Debugger.IsAttached)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Order matters: an actual result wins first. A completed run without a success result
        /// counts as failed, and a run that never completed counts as aborted by the user.
        /// </summary>
        private InstallCheckHelper.ExitStatus GetExitStatus(SetupStatus status)
        {
            if (status.Result == SetupResult.SuccessWithProblems)
                return InstallCheckHelper.ExitStatus.CompletedWithWarnings;
            if (status.Result == SetupResult.Success)
                return InstallCheckHelper.ExitStatus.CompletedSuccessfully;
            if (status.IsCompleted)
                return InstallCheckHelper.ExitStatus.Failed;
            return InstallCheckHelper.ExitStatus.AbortedByUser;
        }

        /// <summary>
        /// The order is fixed as PDFARCHITECT, HOTFOLDER, IMAGES2PDF, and each entry is added only
        /// when its option is selected.
        /// </summary>
        private IList<string> GetSetupComponents(UserInput userInput)
        {
            var setupComponents = new List<string>();

            if (userInput.PdfArchitectIsSelected)
                setupComponents.Add("PDFARCHITECT");

            if (userInput.HotFolderIsSelected)
                setupComponents.Add("HOTFOLDER");

            if (userInput.Images2PdfIsSelected)
                setupComponents.Add("IMAGES2PDF");

            return setupComponents;
        }
    }
}
