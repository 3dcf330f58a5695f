/*
 * Checks for the Inno Setup uninstall entry through UninstallRegistry's two registry keys.
 */
namespace taldario.PDFCreator.Setup.Shared.Helper
{
    public class InnoSetupHelper : IInnoSetupHelper
    {
        public bool IsPdfcreatorInnoSetupInstalled()
        {
            return UninstallRegistry.HasEntry("PDFCreator_is1");
        }
    }
}
