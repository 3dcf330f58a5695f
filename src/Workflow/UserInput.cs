/*
 * Holds plain settable values with no checks; strings and flags start as null and false.
 * PrinterList is the only member that starts non-null, as an empty list, so steps can add printers
 * without creating the list first.
 */
using System.Collections.Generic;
using taldario.PDFCreator.Setup.Shared.Helper;

namespace taldario.PDFCreator.Setup.GUI.Workflow
{
    /// <summary>
    /// The choices of one setup run, shared by all steps.
    /// </summary>
    public class UserInput
    {
        public string LanguageIso2LetterCode { get; set; }
        public string InstallDirectory { get; set; }
        public bool DesktopShortcutIsSelected { get; set; }
        public bool PdfArchitectIsSelected { get; set; }
        public PdfArchitectSecondChance PdfArchitectSecondChanceSelection { get; set; }
        public bool HotFolderIsSelected { get; set; }
        public bool Images2PdfIsSelected { get; set; }
        public bool UserOpenedAdvancedSettings { get; set; }
        public IList<string> PrinterList { get; set; } = new List<string>();
        public string LicenseKey { get; set; }
        public bool OfflineActivationIsEnabled { get; set; }
        public string ProxyAddress { get; set; }
        public string ProxyUsername { get; set; }
        /// <summary>
        /// The proxy and service credentials are held as plain strings in memory for the whole run.
        /// </summary>
        public string ProxyPassword { get; set; }
        public string ServiceUsername { get; set; }
        public string ServicePassword { get; set; }
    }
}
