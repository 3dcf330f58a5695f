/*
 * Default English texts for the main window, each step, the overlay dialogs and the launch
 * conditions, one class per place they appear. Texts with a {0} placeholder come with a helper
 * that fills it through string.Format, and MessageTranslation maps a response to its button label.
 * A translated text must keep its placeholder, since string.Format throws a FormatException on an
 * index it has no argument for, such as {1}.
 */
using Translatable;
using taldario.PDFCreator.Setup.GUI.Interactions;

namespace taldario.PDFCreator.Setup.GUI.Translations
{
    public class MainWindowTranslation : ITranslatable
    {
        /// <summary>
        /// The question asked before closing the window cancels the setup.
        /// </summary>
        public string CloseAndCancel { get; private set; } = "Do you really want to cancel the setup?";
        public string Close { get; private set; } = "Close";
    }

    public class CheckForRunningAppsTranslations : ITranslatable
    {
        /// <summary>
        /// Tells the user that another installer is running, and that the setup goes on once it has
        /// finished.
        /// </summary>
        public string MsiIsRunning { get; private set; } = "Another installation is running. The setup continues once it has finished.";
        public string AppIsRunning { get; private set; } = "{0} is running. Please close it to continue the setup.";

        /// <summary>
        /// FormatAppIsRunning("Word") yields "Word is running. Please close it to continue the
        /// setup."
        /// </summary>
        public string FormatAppIsRunning(string application)
        {
            return string.Format(AppIsRunning, application);
        }
    }

    public class ArchitectSecondChanceViewTranslation : ITranslatable
    {
        public string Header { get; private set; } = "Would you like to install PDF Architect?";
        public string Description { get; private set; } = "PDF Architect lets you view, edit and convert your PDF files.";
        public string ContinueWithArchitect { get; private set; } = "Install PDF Architect";
        public string ContinueWithoutArchitect { get; private set; } = "Continue without PDF Architect";
    }

    public class ServiceConfigViewTranslation : ITranslatable
    {
        /// <summary>
        /// SystemAccount and UserAccount are the two choices for the account the service runs
        /// under. The user name, password and Select texts belong to the second one.
        /// </summary>
        public string SystemAccount { get; private set; } = "Run the service under the system account";
        public string UserAccount { get; private set; } = "Run the service under this user account:";
        public string Username { get; private set; } = "User name:";
        public string Select { get; private set; } = "Select...";
        public string Password { get; private set; } = "Password:";
        public string Apply { get; private set; } = "Apply";
    }

    public class ProgressViewTranslation : ITranslatable
    {
        public string InstallingPrinter { get; private set; } = "Installing the printer...";
        /// <summary>
        /// The progress step shows this once the setup has finished.
        /// </summary>
        public string SetupSuccessful { get; private set; } = "The setup has finished successfully.";
    }

    public class FinalViewTranslation : ITranslatable
    {
        public string Header { get; private set; } = "PDFCreator has been installed successfully.";
        public string StartPDFCreator { get; private set; } = "Start PDFCreator";
        public string UserGuide { get; private set; } = "Open the user guide";
        public string PrioritySupport { get; private set; } = "Priority support";
    }

    public class ErrorViewTranslation : ITranslatable
    {
        /// <summary>
        /// The exit code fills {0}.
        /// </summary>
        public string ErrorDuringSetup { get; private set; } = "An error occurred during the setup (error code {0}).";
        public string OpenLogFile { get; private set; } = "Open the log file";
        public string KnowledgeBase { get; private set; } = "Knowledge base";
        /// <summary>
        /// Offers the download of the classic setup as another route.
        /// </summary>
        public string LegacySetup { get; private set; } = "Download the classic setup";

        /// <summary>
        /// FormatErrorDuringSetup(2) yields "An error occurred during the setup (error code 2)."
        /// </summary>
        public string FormatErrorDuringSetup(int msiExitCode)
        {
            return string.Format(ErrorDuringSetup, msiExitCode);
        }
    }

    public class UpdateDownloadTranslation : ITranslatable
    {
        /// <summary>
        /// The version text passed to GetUpdateHeader fills {0}.
        /// </summary>
        public string UpdateHeader { get; private set; } = "PDFCreator {0} is available";
        public string UpdateAvailable { get; private set; } = "A newer setup is available. Do you want to download and install it?";
        /// <summary>
        /// Shown after a failed download, asking whether to try again.
        /// </summary>
        public string DownloadFailed { get; private set; } = "The download has failed. Do you want to try again?";
        public string No { get; private set; } = "No";
        public string Cancel { get; private set; } = "Cancel";
        public string Download { get; private set; } = "Download";

        /// <summary>
        /// GetUpdateHeader("5.0") puts "5.0" at the placeholder and leaves the rest of the header
        /// unchanged.
        /// </summary>
        public string GetUpdateHeader(string onlineVersion)
        {
            return string.Format(UpdateHeader, onlineVersion);
        }
    }

    public class MessageTranslation : ITranslatable
    {
        public string Title { get; private set; } = "PDFCreator Setup";
        public string OK { get; private set; } = "OK";
        public string Yes { get; private set; } = "Yes";
        public string No { get; private set; } = "No";

        /// <summary>
        /// Yes and No get their own labels. Every other response falls to the default and shows the
        /// OK text.
        /// </summary>
        public string GetButtonText(MessageResponse response)
        {
            switch (response)
            {
                case MessageResponse.Yes:
                    return Yes;
                case MessageResponse.No:
                    return No;
                default:
                    return OK;
            }
        }
    }

    public class LaunchConditionTranslation : ITranslatable
    {
        /// <summary>
        /// Same default as MessageTranslation.Title, but a separate property, so the two can be
        /// translated differently.
        /// </summary>
        public string ErrorCaption { get; private set; } = "PDFCreator Setup";
        public string SameVersionInstalled { get; private set; } = "This or a newer version of PDFCreator is already installed.";
        /// <summary>
        /// TerminalServerIsRequired and LikeToLearnMoreAboutPDFCreatorTs belong to the terminal
        /// server launch condition. SameVersionInstalled belongs to the update check.
        /// </summary>
        public string TerminalServerIsRequired { get; private set; } = "This edition of PDFCreator can't be installed on a terminal server.";
        public string LikeToLearnMoreAboutPDFCreatorTs { get; private set; } = "Would you like to learn more about PDFCreator for terminal servers?";
    }

    public class ProxySettingsTranslation : ITranslatable
    {
        /// <summary>
        /// Title, labels and the two buttons of the proxy settings overlay.
        /// </summary>
        public string Title { get; private set; } = "Proxy settings";
        public string Address { get; private set; } = "Address:";
        public string Username { get; private set; } = "User name:";
        public string Password { get; private set; } = "Password:";
        public string Ok { get; private set; } = "OK";
        public string Cancel { get; private set; } = "Cancel";
    }
}
