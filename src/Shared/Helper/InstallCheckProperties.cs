/*
 * Turns what a setup run and the machine report into string form fields. Booleans become "True" or
 * "False", enums become their member names, and numbers become decimal text. The proxy settings
 * travel separately as properties, so they are never posted as fields.
 */
using System;
using System.Collections.Generic;

namespace taldario.PDFCreator.Setup.Shared.Helper
{
    /// <summary>
    /// What the install report tells about this setup run, as the form fields it is sent with.
    /// </summary>
    public class InstallCheckProperties
    {
        public InstallCheckProperties(string productId, Version version, string languageIso2, string partner,
            string subPartner, string campaign, bool isUpdate, bool pdfArchitectSelected,
            PdfArchitectSecondChance pdfArchitectSecondChance, bool acrobatIsPresent, bool showingAdvancedOptions,
            InstallCheckHelper.ExitStatus exitStatus, int initialMessageHandling, int installDurationS,
            int numberOfRecentMainWindowNavigation, InstallCheckHelper.ExitReason exitReason)
        {
            // The keys are the form field names that are posted. version must not be null, since
            // ToString is called on it; new Version(5, 1, 0) is sent as "5.1.0".
            Fields = new Dictionary<string, string>
            {
                ["ProductId"] = productId,
                ["Version"] = version.ToString(),
                ["Language"] = languageIso2,
                ["Partner"] = partner,
                ["SubPartner"] = subPartner,
                ["Campaign"] = campaign,
                ["IsUpdate"] = isUpdate.ToString(),
                ["PdfArchitectSelected"] = pdfArchitectSelected.ToString(),
                ["PdfArchitectSecondChance"] = pdfArchitectSecondChance.ToString(),
                ["AcrobatIsPresent"] = acrobatIsPresent.ToString(),
                ["ShowingAdvancedOptions"] = showingAdvancedOptions.ToString(),
                ["ExitStatus"] = exitStatus.ToString(),
                ["InitialMessageHandling"] = initialMessageHandling.ToString(),
                ["InstallDurationS"] = installDurationS.ToString(),
                ["NumberOfRecentMainWindowNavigation"] = numberOfRecentMainWindowNavigation.ToString(),
                ["ExitReason"] = exitReason.ToString()
            };
        }

        public IDictionary<string, string> Fields { get; }
    }

    /// <summary>
    /// What the install report tells about the machine, and the proxy it is sent through.
    /// </summary>
    public class SetupRuntimeProperties
    {
        public SetupRuntimeProperties(string proxyAddress, string proxyUsername, string proxyPassword,
            string components, SetupMode setupMode, bool is64BitOperatingSystem, Tools tools, Kernel32 kernel32)
        {
            // The proxy credentials are kept outside Fields, so InstallCheckHelper passes them to
            // the sender rather than posting them.
            ProxyAddress = proxyAddress;
            ProxyUsername = proxyUsername;
            ProxyPassword = proxyPassword;
            // Each value is computed once, here at construction, and reused for every report.
            Fields = new Dictionary<string, string>
            {
                ["Components"] = components,
                ["SetupMode"] = setupMode.ToString(),
                ["Is64BitOs"] = is64BitOperatingSystem.ToString(),
                ["OsVersion"] = tools.GetOsVersion(),
                ["SystemLanguageId"] = kernel32.GetUserDefaultUiLanguage().ToString()
            };
        }

        public string ProxyAddress { get; }
        public string ProxyUsername { get; }
        public string ProxyPassword { get; }
        public IDictionary<string, string> Fields { get; }
    }

    /// <summary>
    /// Install is the only member, so SetupMode is always posted as "Install".
    /// </summary>
    public enum SetupMode
    {
        Install
    }

    /// <summary>
    /// Hands the install id and the campaign to the PDF Architect installer.
    /// </summary>
    public class PdfArchitectParameters
    {
        /// <summary>
        /// All three values are set once here and are read-only afterwards.
        /// </summary>
        public PdfArchitectParameters(string campaign, string cmpId, bool isUpdate)
        {
            Campaign = campaign;
            CmpId = cmpId;
            IsUpdate = isUpdate;
        }

        public string Campaign { get; }
        public string CmpId { get; }
        public bool IsUpdate { get; }
    }
}
