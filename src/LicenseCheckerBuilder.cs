/*
 * Builds online license checkers and offline activators for the product supplied through
 * ILicensedProduct. Both get their own configuration built from that product, the three-part
 * application version and a registry path. That configuration uses the current user hive with
 * loading from both hives enabled. Only the online checker takes proxy settings from the user
 * input.
 */
using taldario.LicenseValidator.Bootstrapping;
using taldario.LicenseValidator.Data;
using taldario.LicenseValidator.Interface;
using taldario.LicenseValidator.Interface.Data;
using taldario.LicenseValidator.Tools.Machine;
using taldario.PDFCreator.Setup.GUI.Workflow;
using taldario.PDFCreator.Setup.Helper;
using Optional;

namespace taldario.PDFCreator.Setup.GUI
{
    public class LicenseCheckerBuilder : ILicenseCheckerBuilder
    {
        private readonly Product _product;
        private readonly IPDFCreatorVersionHelper _versionHelper;

        public LicenseCheckerBuilder(ILicensedProduct licensedProduct, IPDFCreatorVersionHelper versionHelper)
        {
            _product = licensedProduct.Product;
            _versionHelper = versionHelper;
        }

        public ILicenseChecker GetLicenseChecker(UserInput userInput)
        {
            var config = BuildLicenseValidatorConfig(_product);

            // A proxy is set only when an address is given. The username and password are passed
            // on as they are, even when empty.
            if (!string.IsNullOrEmpty(userInput.ProxyAddress))
            {
                var proxyCredentials = Option.Some(new ProxyCredentials(userInput.ProxyUsername, userInput.ProxyPassword));

                config.Proxy = Option.Some(new ProxyConfig(userInput.ProxyAddress, proxyCredentials));
            }

            return LicenseCheckerFactory.BuildLicenseChecker(config);
        }

        /// <summary>
        /// No proxy is set for offline activation, because it builds its own configuration without
        /// the user input.
        /// </summary>
        public IOfflineActivator GetOfflineActivator()
        {
            return LicenseCheckerFactory.BuildOfflineActivator(BuildLicenseValidatorConfig(_product));
        }

        private Configuration BuildLicenseValidatorConfig(Product product)
        {
            return new Configuration(product, _versionHelper.FormatWithThreeDigits(), @"SOFTWARE\taldario\PDFCreator")
            {
                RegistryHive = RegistryHive.CurrentUser,
                LoadFromBothRegistryHives = true,
                MachineIdGenerator = new MachineIdV2Generator()
            };
        }
    }
}
