/*
 * Builds the feature switches for one edition from its name. Every property is fixed at creation.
 */
namespace taldario.PDFCreator.Setup.GUI
{
    public class EditionProperties : IEditionProperties
    {
        public string InstallCheckProductID { get; private set; }
        public bool OfferPdfArchitect { get; private set; }
        /// <summary>
        /// These initializers keep true in both branches of ForEdition, which never sets these
        /// three.
        /// </summary>
        public bool OfferHotFolder { get; private set; } = true;
        public bool OfferImages2Pdf { get; private set; } = true;
        public bool ShowProxyConfig { get; private set; }
        public bool InstallPrinter { get; private set; } = true;
        public string PrioritySupportKey { get; private set; }
        public string LegacySetupDownloadUrl { get; private set; } = "https://go.vendor.example/pdfcreator/setup/legacy-setup";

        /// <summary>
        /// Free offers PDF Architect; the licensed editions show the proxy settings and have a
        /// priority support key.
        /// </summary>
        public static EditionProperties ForEdition(string edition)
        {
            // This is an exact, case-sensitive match, so "Free" or null fall into the licensed
            // branch.
            if (edition == "free")
                return new EditionProperties { InstallCheckProductID = "PDFCreator", OfferPdfArchitect = true };

            // Any name other than "free" and "server" counts as professional. For example,
            // "server" gives "PDFCreatorServer", shows the proxy settings and has
            // PrioritySupportKey "server".
            return new EditionProperties
            {
                InstallCheckProductID = edition == "server" ? "PDFCreatorServer" : "PDFCreatorProfessional",
                ShowProxyConfig = true,
                PrioritySupportKey = edition
            };
        }
    }
}
