/*
 * Decides whether setup may continue, and marks the run as an update. It returns true when the
 * helper reports a prior installation, when no product is found for the fixed upgrade code, or
 * when the found version is older than this setup's. An equal or newer version shows an error box
 * and returns false.
 */
using taldario.PDFCreator.Setup.Helper;
using taldario.PDFCreator.Setup.GUI.Translations;
using taldario.PDFCreator.Setup.Shared.Helper;
using System.Windows;
using WixSharp.CommonTasks;
using Translatable;

namespace taldario.PDFCreator.Setup.GUI.LaunchConditions
{
    public class CheckUpdateOrExitLaunchCondition : LaunchConditionBase
    {
        private readonly IPDFCreatorVersionHelper _versionHelper;
        private readonly ISetupStatusProvider _setupStatusProvider;
        private readonly IInnoSetupHelper _innoSetupHelper;

        public CheckUpdateOrExitLaunchCondition(ITranslationFactory translationFactory, IPDFCreatorVersionHelper versionHelper, ISetupStatusProvider setupStatusProvider, IInnoSetupHelper innoSetupHelper) 
            : base(translationFactory)
        {
            _versionHelper = versionHelper;
            _setupStatusProvider = setupStatusProvider;
            _innoSetupHelper = innoSetupHelper;
        }


        public override bool CheckCondition()
        {
            if (_innoSetupHelper.IsPdfcreatorInnoSetupInstalled())
            {
                _setupStatusProvider.Status.IsUpdate = true;
                return true;
            }

            // A null result means no product with this upgrade code is installed. Setup then
            // continues as a fresh install and IsUpdate stays unchanged.
            var versionCurrent = AppSearch.GetProductVersionFromUpgradeCode(@"{00190582-D6FB-4770-B514-F83758FCD7A2}");

            if (versionCurrent == null)
                return true;

            // For example, an installed 5.0 against a 5.0 or 4.9 setup blocks. An installed 4.9
            // against a 5.0 setup continues as an update.
            if (versionCurrent >= _versionHelper.GetApplicationVersion())
            {
                MessageBox.Show(Translation.SameVersionInstalled, Translation.ErrorCaption, MessageBoxButton.OK,
                    MessageBoxImage.Error);
                return false;
            }

            _setupStatusProvider.Status.IsUpdate = true;
            return true;
        }
    }
}
