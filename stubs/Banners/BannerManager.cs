// Stand-in for the banner (ad) service: there is no ad server, so every slot gets an inline banner whose
// element is a blank light-grey placeholder. The file compiles into the program (see
// src/PDFCreator.Setup.csproj), since IBannerManager is the program's own.
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media;

namespace taldario.PDFCreator.Setup.Banners
{
    public class BannerManager : IBannerManager
    {
        public Task<IBanner> GetBanner(string slot)
        {
            return Task.FromResult<IBanner>(new InlineBanner(() => new Border { Height = 90, Background = Brushes.LightGray }));
        }
    }
}
