/*
 * Contracts the setup window builds on: running the MSI with progress and log, the setup status,
 * launching the main window, license checks, edition differences and the PDF Architect helper.
 */
using System;
using System.Threading.Tasks;
using Optional;
using taldario.LicenseValidator.Interface;
using taldario.LicenseValidator.Interface.Data;
using taldario.PDFCreator.Setup.GUI.Translations;
using taldario.PDFCreator.Setup.GUI.Workflow;
using taldario.PDFCreator.Setup.Shared.Helper;

namespace taldario.PDFCreator.Setup.GUI
{
    public interface ISetupRunner
    {
        event EventHandler<ProgressEventArgs> ProgressPercentageChanged;

        event EventHandler<string> CurrentActionChanged;

        string VersionString { get; }

        string LogFile { get; }

        int MsiErrorCode { get; }

        void InitSetup();

        Task RunInstall(UserInput userInput);
    }

    public interface ISetupStatusProvider
    {
        SetupStatus Status { get; }
    }

    public interface IMainWindowLauncher
    {
        void LaunchMainWindow(UserInput userInput);
    }

    public interface ILicenseCheckerBuilder
    {
        ILicenseChecker GetLicenseChecker(UserInput userInput);

        IOfflineActivator GetOfflineActivator();
    }

    public interface ILicenseStatusHelper
    {
        LicenseStatus DetermineLicenseStatus(Option<Activation, LicenseError> activation, ActivationTranslation translation);
    }

    public interface ILicensedProduct
    {
        Product Product { get; }
    }

    /// <summary>
    /// What differs between the free, professional and server editions.
    /// </summary>
    public interface IEditionProperties
    {
        /// <summary>
        /// In EditionProperties this is "PDFCreator", "PDFCreatorServer" or
        /// "PDFCreatorProfessional".
        /// </summary>
        string InstallCheckProductID { get; }
        /// <summary>
        /// Only the free edition offers it. The licensed ones show the proxy settings instead.
        /// </summary>
        bool OfferPdfArchitect { get; }
        bool OfferHotFolder { get; }
        bool OfferImages2Pdf { get; }
        bool ShowProxyConfig { get; }
        bool InstallPrinter { get; }
        /// <summary>
        /// The edition name for licensed editions, and null for free.
        /// </summary>
        string PrioritySupportKey { get; }
        string LegacySetupDownloadUrl { get; }
    }

    public interface IPdfArchitectTool
    {
        /// <summary>
        /// Looks for an uninstall entry named "PDF Architect".
        /// </summary>
        bool IsInstalled();

        /// <summary>
        /// Writes Campaign, CmpId and IsUpdate under the user's registry key for the PDF Architect
        /// installer.
        /// </summary>
        void SetCmpValues(PdfArchitectParameters parameters);

        void CopyInstallerToInstallDir(UserInput userInput);

        /// <summary>
        /// Copies the installer into the install directory, then runs it silently without waiting.
        /// </summary>
        void CopyAndInstallInBackground(UserInput userInput);
    }
}
