/*
 * A mutable pair of a validity flag and display text, which LicenseStatusHelper fills in and may
 * extend with the licensee.
 */
namespace taldario.PDFCreator.Setup.GUI
{
    public class LicenseStatus
    {
        public string StatusString { get; set; }

        public bool LicenseIsValid { get; set; }

        public LicenseStatus(bool licenseIsValid, string statusString)
        {
            StatusString = statusString;
            LicenseIsValid = licenseIsValid;
        }
    }
}
