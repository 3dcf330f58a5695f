/*
 * Extends the final page with an inline banner requested for the "setup_final" placement. When the
 * banner manager returns nothing, or a banner of another type, the page shows no banner.
 */
using System.Threading.Tasks;
using System.Windows;
using taldario.PDFCreator.Setup.Banners;
using taldario.PDFCreator.Setup.GUI.Commands;
using taldario.PDFCreator.Setup.GUI.Helper;
using taldario.PDFCreator.Setup.GUI.Workflow;
using taldario.PDFCreator.Setup.Helper;
using taldario.PDFCreator.Setup.Helper.Translations;

namespace taldario.PDFCreator.Setup.GUI.ViewModels
{
    public class FreeFinalViewModel : FinalViewModel
    {
        private readonly IBannerManager _bannerManager;

        public FreeFinalViewModel(ITranslationUpdater translationUpdater, IUrlOpenCommand urlOpenCommand,
            IPDFCreatorVersionHelper pdfCreatorVersionHelper, IEditionProperties editionProperties, IBannerManager bannerManager, ISetupStatusProvider setupStatusProvider, IProcessStarter processStarter) : base(translationUpdater, urlOpenCommand, pdfCreatorVersionHelper, editionProperties, setupStatusProvider, processStarter)
        {
            _bannerManager = bannerManager;
        }

        public override bool ShowBanner => true;

        /// <summary>
        /// ApplyBanner is started but not awaited. The step's completion therefore depends only on
        /// the base task, and the banner can appear later through BannerControl's change
        /// notification.
        /// </summary>
        public override async Task ExecuteWorkflowStep(UserInput userInput)
        {
            UserInput = userInput;
            ApplyBanner();
            await base.ExecuteWorkflowStep(userInput);
        }

        public UIElement BannerControl { get; private set; }

        private async Task ApplyBanner()
        {
            // The as-cast turns a banner of any other type into null, which the next check treats
            // the same as no banner.
            var inlineBanner = await _bannerManager.GetBanner("setup_final") as InlineBanner;

            if (inlineBanner is null)
                return;

            BannerControl = inlineBanner.UiElement.Value;
            RaisePropertyChanged(nameof(BannerControl));
        }
    }
}
