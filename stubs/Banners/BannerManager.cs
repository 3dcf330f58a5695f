// Stand-in for the banner (ad) service: there is no ad server, so no slot ever has a banner. The file
// compiles into the program (see src/PDFCreator.Setup.csproj), since IBannerManager is the program's own.
using System.Threading.Tasks;

namespace taldario.PDFCreator.Setup.Banners
{
    public class BannerManager : IBannerManager
    {
        public Task<IBanner> GetBanner(string slot)
        {
            return Task.FromResult<IBanner>(null);
        }
    }
}
