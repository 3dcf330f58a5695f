/*
 * Holds the English default texts for license states and activation, which the start step and the
 * offline activation step share through inheritance. Each text is a property with an initializer.
 * Its setter is non-public, so at runtime only the class, a subclass or reflection can swap in a
 * translation. The two subclasses add the texts that only their own step shows.
 */
using Translatable;

namespace taldario.PDFCreator.Setup.GUI.Translations
{
    /// <summary>
    /// The license texts that the start step and the offline activation share.
    /// </summary>
    public class ActivationTranslation : ITranslatable
    {
        /// <summary>
        /// The setters are protected rather than private so that both subclasses can also set these
        /// inherited texts.
        /// </summary>
        public string LicenseStatusError { get; protected set; } = "The license could not be checked.";
        public string LicenseStatusActivationExpired { get; protected set; } = "The activation has expired. Please check your internet connection.";
        public string LicenseStatusLicenseExpired { get; protected set; } = "The license has expired.";
        /// <summary>
        /// Covers the case of a license that still covers this version but has run out of updates,
        /// as opposed to LicenseStatusLicenseExpired.
        /// </summary>
        public string LicenseStatusValidForVersionButLicenseExpired { get; protected set; } = "The license is valid for this version, but its update period has expired.";
        public string LicenseStatusValid { get; protected set; } = "The license is valid.";
        public string LicenseStatusBlocked { get; protected set; } = "The license key is blocked.";
        public string LicenseStatusVersionNotCoveredByLicense { get; protected set; } = "This version is not covered by the license.";
        public string LicenseStatusNumberOfActivationsExceeded { get; protected set; } = "The license has no activations left.";
        public string LicenseStatusInvalidLicenseKey { get; protected set; } = "The license key is invalid.";
        public string LicenseStatusNoLicenseKey { get; protected set; } = "No license key was given.";
        public string LicenseStatusNoServerConnection { get; protected set; } = "The license server could not be reached.";
        public string LicenseStatusProductMisMatch { get; protected set; } = "The license key is for another product.";
        /// <summary>
        /// Used when the license server's answer cannot be read, as opposed to the server not being
        /// reached at all.
        /// </summary>
        public string LsaWrongFormat { get; protected set; } = "The license server answer has the wrong format.";
        /// <summary>
        /// Licensee and LicenseKey end with a colon because they label a value shown after them.
        /// </summary>
        public string Licensee { get; protected set; } = "Licensee:";
        public string InvalidLicenseKeySyntax { get; protected set; } = "The license key has an invalid format.";
        public string RetrySavingActivation { get; protected set; } = "The activation could not be saved. Please try again.";
        public string LicenseKey { get; protected set; } = "License key:";
    }

    /// <summary>
    /// Inherits every license text above, so the start step shows license states without copies of
    /// them.
    /// </summary>
    public class StartViewTranslation : ActivationTranslation
    {
        public string PleaseEnterLicenseKey { get; private set; } = "Please enter your license key.";
        public string CheckingLicenseKey { get; private set; } = "Checking the license key...";
        public string LicenseActivationFailed { get; private set; } = "The license could not be activated. Please check your license key.";
        /// <summary>
        /// Ends with a colon and a space, ready for text placed right after it.
        /// </summary>
        public string NoAccessToPath { get; private set; } = "The install directory can't be written: ";
        public string SelectSetupInstallDirectory { get; private set; } = "Select the install directory";
        public string Install { get; private set; } = "Install";
        public string Update { get; private set; } = "Update";
        public string Language { get; private set; } = "Language:";
        public string InstallDirectory { get; private set; } = "Install directory:";
        public string Browse { get; private set; } = "Browse...";
        public string AdvancedOptions { get; private set; } = "Advanced options";
        public string DesktopShortcut { get; private set; } = "Create a desktop shortcut";
        public string HotFolder { get; private set; } = "Install HotFolder";
        public string Images2Pdf { get; private set; } = "Install Images2PDF";
        public string ProxySettings { get; private set; } = "Proxy settings";
        public string PdfArchitect { get; private set; } = "Install PDF Architect";
        /// <summary>
        /// Labels the way into the offline activation step, whose texts are in
        /// OfflineActivationTranslation.
        /// </summary>
        public string OfflineActivation { get; private set; } = "Activate offline";
    }

    /// <summary>
    /// Adds the offline exchange texts: an activation string to send, and the server answer to
    /// paste back.
    /// </summary>
    public class OfflineActivationTranslation : ActivationTranslation
    {
        /// <summary>
        /// Shown when the answer box is left empty.
        /// </summary>
        public string LicenseServerAnswerIsEmpty { get; private set; } = "Please paste the license server answer.";
        public string ActivationString { get; private set; } = "Offline activation string (send it to the license server):";
        public string ServerAnswer { get; private set; } = "License server answer:";
        public string Continue { get; private set; } = "Continue";
    }
}
