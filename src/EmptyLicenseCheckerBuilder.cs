/*
 * Stands in for the license checker builder when no licensing is wanted. Both methods return null,
 * so callers must handle a null checker and a null activator.
 */
using taldario.PDFCreator.Setup.GUI.Workflow;
using taldario.LicenseValidator.Interface;

namespace taldario.PDFCreator.Setup.GUI
{
    public class EmptyLicenseCheckerBuilder : ILicenseCheckerBuilder
    {
        public ILicenseChecker GetLicenseChecker(UserInput userInput)
        {
            return null;
        }

        public IOfflineActivator GetOfflineActivator()
        {
            return null;
        }
    }
}
