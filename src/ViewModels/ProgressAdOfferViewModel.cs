/*
 * Extends the progress page with an advertising banner that loads while the installation runs.
 * ExecuteWorkflowStep starts the banner request and the base installation side by side and gives
 * the banner three seconds. It then runs an overlay program, shows an inline UI element, or shows
 * nothing, and finally waits for the installation to finish.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using taldario.PDFCreator.Setup.Banners;
using taldario.PDFCreator.Setup.Banners.Helper;
using taldario.PDFCreator.Setup.GUI.Helper;
using taldario.PDFCreator.Setup.GUI.Installer;
using taldario.PDFCreator.Setup.GUI.Workflow;
using taldario.PDFCreator.Setup.Helper;
using taldario.PDFCreator.Setup.Helper.Translations;
using taldario.PDFCreator.Setup.Shared.Helper;

namespace taldario.PDFCreator.Setup.GUI.ViewModels
{
    public class ProgressAdOfferViewModel : ProgressViewModel
    {
        private readonly IBannerManager _bannerManager;
        private readonly IProcessStarter _processStarter;
        private readonly IWindowHandleProvider _windowHandleProvider;
        private UIElement _adBanner;
        private Task<IBanner> _bannerTask;
        private bool _showAdPanel;

        public ProgressAdOfferViewModel(IPdfArchitectTool pdfArchitectTool, IBannerManager bannerManager,
            ITranslationUpdater translationUpdater, ISetupRunner setupRunner, IPrinterInstaller printerInstaller,
            IEditionProperties editionProperties, ISetupStatusProvider setupStatusProvider, IProcessStarter processStarter,
            IWindowHandleProvider windowHandleProvider, IUserInputHelper userInputHelper, IPrinterHelper printerHelper,
            ISettingsBackup settingsBackup)
            : base(pdfArchitectTool, translationUpdater, setupRunner, printerInstaller, editionProperties, setupStatusProvider,
                userInputHelper, printerHelper, settingsBackup)
        {
            _bannerManager = bannerManager;
            _processStarter = processStarter;
            _windowHandleProvider = windowHandleProvider;
        }

        /// <summary>
        /// Assigning a banner also switches ShowAdPanel on. Nothing here switches it off again, so
        /// the panel stays visible once a banner is set.
        /// </summary>
        public UIElement AdBanner
        {
            get => _adBanner;
            set
            {
                SetProperty(ref _adBanner, value);
                ShowAdPanel = true;
            }
        }

        public override bool ShowAdPanel
        {
            get => _showAdPanel;
            set => SetProperty(ref _showAdPanel, value);
        }

        public override async Task ExecuteWorkflowStep(UserInput userInput)
        {
            // Load the banner
            _bannerTask = _bannerManager.GetBanner("setup_progress");

            // Minimum display time for the progress page, independent of the install time
            MinimumDisplayTime = TimeSpan.FromSeconds(20);

            // Time to wait for the banner until it might be hidden again
            var bannerTimeout = TimeSpan.FromSeconds(3);

            // Forward to base class to install the software
            var installTask = base.ExecuteWorkflowStep(userInput);

            // Continues with whichever finishes first. A banner ready at one second lets the page
            // go on at one second. A banner that needs five seconds is abandoned at the
            // three-second mark, because IsCompleted is still false below. The install keeps
            // running during this wait.
            await Task.WhenAny(_bannerTask, Task.Delay(bannerTimeout));

            try
            {
                if (_bannerTask.IsCompleted)
                {
                    // Awaiting a faulted banner request rethrows its exception. The catch below
                    // swallows it, so a failed banner never stops the installation from being
                    // awaited.
                    var banner = await _bannerTask;

                    switch (banner)
                    {
                        // we want to show the overlay and start the edition installation handler
                        case OverlayBanner overlayBanner:
                        {
                            // Runs on the thread pool because WaitForExit blocks. Once the overlay
                            // process exits, the main window is unhidden.
                            var overlayTask = Task.Run(() =>
                            {
                                _processStarter.StartWithSameElevation(overlayBanner.ExePath, overlayBanner.Arguments)
                                    .WaitForExit();
                                _windowHandleProvider.UnHideMainWindow();
                            });

                            // Waits at most sixty seconds for the overlay. If it is still open,
                            // the step moves on to await the install while overlayTask keeps
                            // running in the background.
                            await Task.WhenAny(Task.Delay(TimeSpan.FromSeconds(60)), overlayTask);
                            break;
                        }

                        // we want to show the inline banner
                        case InlineBanner inlineBanner:
                            AdBanner = inlineBanner.UiElement.Value;
                            break;
                    }
                }
            }
            catch (Exception)
            {
                // Ignored
            }

            // Wait for the setup task to finish
            await installTask;
        }
    }
}
