/*
 * Starts fetching the setup progress banner in the background and never blocks setup.
 */
using taldario.PDFCreator.Setup.Banners;
using taldario.PDFCreator.Setup.GUI.Helper;
using System.Threading.Tasks;

namespace taldario.PDFCreator.Setup.GUI.LaunchConditions
{
    public class PreLoadBannersLaunchCondition : ILaunchCondition
    {
        private readonly IBannerManager _bannerManager;

        public PreLoadBannersLaunchCondition(IBannerManager bannerManager)
        {
            _bannerManager = bannerManager;
        }

        public bool CheckCondition()
        {
            // The task is not awaited, so CheckCondition returns true at once and the fetch result
            // or failure never reaches the caller.
            Task.Run(async () =>
            {
                await _bannerManager.GetBanner("setup_progress");
            });

            return true;
        }
    }
}
