/*
 * Holds the product that licensing runs for. LicenseCheckerBuilder reads it once in its
 * constructor.
 */
using taldario.LicenseValidator.Interface.Data;

namespace taldario.PDFCreator.Setup.GUI
{
    public class LicensedProduct : ILicensedProduct
    {
        public Product Product { get; }

        public LicensedProduct(Product product)
        {
            Product = product;
        }
    }
}
