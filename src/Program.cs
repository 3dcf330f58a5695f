/*
 * Starts the setup GUI. Main turns the first argument into an edition, the constructor builds one
 * instance of each shared service in dependency order, and CreateWorkflow hands those services and
 * the launch conditions to InteractiveSetupWorkflow. Program is handed to the workflow as its own
 * IMainWindowLauncher, and its LaunchMainWindow builds the step view models, the step list and the
 * overlay handlers. The edition decides the license checker, the launch conditions and the steps:
 * free gets banner preloading, the PdfArchitect second chance and the ad-offer progress; the other
 * editions get offline activation, and server also gets service configuration. The
 * InteractionRequest, SetupStatusProvider and TranslationUpdater instances are the same ones in
 * every part that receives them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using SystemInterface;
using SystemInterface.IO;
using taldario.LicenseValidator.Interface.Data;
using taldario.Obsidian;
using taldario.Obsidian.Interaction;
using taldario.Obsidian.Trigger;
using taldario.PDFCreator.Setup.Banners;
using taldario.PDFCreator.Setup.Banners.Helper;
using taldario.PDFCreator.Setup.GUI.Commands;
using taldario.PDFCreator.Setup.GUI.Helper;
using taldario.PDFCreator.Setup.GUI.Installer;
using taldario.PDFCreator.Setup.GUI.Interactions;
using taldario.PDFCreator.Setup.GUI.LaunchConditions;
using taldario.PDFCreator.Setup.GUI.Manager;
using taldario.PDFCreator.Setup.GUI.ViewModels;
using taldario.PDFCreator.Setup.GUI.Views;
using taldario.PDFCreator.Setup.GUI.Workflow;
using taldario.PDFCreator.Setup.Helper;
using taldario.PDFCreator.Setup.Helper.Translations;
using taldario.PDFCreator.Setup.Shared.Helper;
using Translatable;

namespace taldario.PDFCreator.Setup.GUI
{
    /// <summary>
    /// The start. Builds one shared instance of each service for the edition that the first
    /// argument names (free, professional or server; none means free) and runs the setup.
    /// </summary>
    public class Program : IMainWindowLauncher
    {
        /// <summary>
        /// Compared with the exact lowercase strings "free" and "server". Main lowercases the
        /// argument, but a direct caller of the constructor must do so too, or "Free" is treated
        /// like a paid edition.
        /// </summary>
        public readonly string Edition;
        public readonly EditionProperties EditionProperties;
        /// <summary>
        /// Field initializers run before the constructor body, so these ready instances can be
        /// passed into the services built there. SetupRunner, for example, gets
        /// RuntimeFileLocationProvider and InnoSetupHelper.
        /// </summary>
        public readonly SetupStatusProvider SetupStatusProvider = new SetupStatusProvider();
        public readonly TranslationUpdater TranslationUpdater = new TranslationUpdater();
        public readonly TranslationHelper TranslationHelper;
        /// <summary>
        /// One instance is handed to StartViewModel, UpdateManager, OfflineActivationViewModel and
        /// MainWindowViewModel, and RegisterOverlay registers a handler per interaction type on it.
        /// </summary>
        public readonly InteractionRequest InteractionRequest = new InteractionRequest();
        public readonly UrlOpenCommand UrlOpenCommand = new UrlOpenCommand();
        public readonly ProcessStarter ProcessStarter = new ProcessStarter();
        public readonly InnoSetupHelper InnoSetupHelper = new InnoSetupHelper();
        public readonly RuntimeFileLocationProvider RuntimeFileLocationProvider = new RuntimeFileLocationProvider();
        public readonly SetupRunner SetupRunner;
        public readonly PDFCreatorVersionHelper VersionHelper;
        public readonly PdfArchitectTool PdfArchitectTool;
        /// <summary>
        /// Typed as the interface because free gets EmptyLicenseCheckerBuilder instead of a real
        /// checker.
        /// </summary>
        public readonly ILicenseCheckerBuilder LicenseCheckerBuilder;
        public readonly LicenseStatusHelper LicenseStatusHelper = new LicenseStatusHelper();
        public readonly UserInputHelper UserInputHelper;
        public readonly PrinterHelper PrinterHelper = new PrinterHelper();
        public readonly SettingsBackup SettingsBackup = new SettingsBackup();
        public readonly InstallCheckRunner InstallCheckRunner;
        public readonly IBannerManager BannerManager = new BannerManager();

        public Program(string edition)
        {
            Edition = edition;
            EditionProperties = EditionProperties.ForEdition(edition);
            // The Languages folder is resolved against the application's base directory, not the
            // working directory, so starting from another folder still finds it.
            TranslationHelper = new TranslationHelper(TranslationUpdater, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages"));
            SetupRunner = new SetupRunner(RuntimeFileLocationProvider, new SetupParamsHelper(), InnoSetupHelper);
            // VersionHelper needs SetupRunner, so SetupRunner is built first.
            // LicenseCheckerBuilder and InstallCheckRunner need VersionHelper, so they come after
            // it.
            VersionHelper = new PDFCreatorVersionHelper(SetupRunner);
            PdfArchitectTool = new PdfArchitectTool(RuntimeFileLocationProvider);
            // Any edition other than "free" and "server" is licensed as the professional product,
            // so both "professional" and an unknown "pro" take that branch.
            LicenseCheckerBuilder = edition == "free"
                ? (ILicenseCheckerBuilder)new EmptyLicenseCheckerBuilder()
                : new LicenseCheckerBuilder(new LicensedProduct(edition == "server" ? Product.PdfCreatorServer : Product.PdfCreatorProfessional), VersionHelper);
            UserInputHelper = new UserInputHelper(EditionProperties, TranslationHelper, new DefaultInstallPathProvider());
            InstallCheckRunner = new InstallCheckRunner(SetupStatusProvider, EditionProperties, VersionHelper, PdfArchitectTool);
        }

        /// <summary>
        /// WPF windows require the main thread to be a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            // Only the first argument is read. For example, "Server" becomes "server", and any
            // further arguments are ignored.
            var program = new Program(args.FirstOrDefault()?.ToLowerInvariant() ?? "free");
            // Program is both the builder and the launcher, so the window is only built when the
            // workflow calls LaunchMainWindow.
            program.CreateWorkflow(program).Run();
        }

        public InteractiveSetupWorkflow CreateWorkflow(IMainWindowLauncher mainWindowLauncher)
        {
            // The launch conditions speak the system's language.
            TranslationHelper.SetLanguage(UserInputHelper.GenerateDefaultUserInput().LanguageIso2LetterCode);
            // The lambda assigns this local, but each launch condition receives the value it holds
            // when the array is built. RegisterAndSetTranslation must therefore run first, and
            // later assignments do not reach the conditions.
            ITranslationFactory translationFactory = null;
            TranslationUpdater.RegisterAndSetTranslation(factory => translationFactory = factory);

            // Built in this order: terminal server check, then the update check. Banner preloading
            // is appended last for free.
            var launchConditions = new ILaunchCondition[]
            {
                new DoNotInstallOnTerminalServerLaunchCondition(translationFactory, new TerminalServerDetection(), UrlOpenCommand),
                new CheckUpdateOrExitLaunchCondition(translationFactory, VersionHelper, SetupStatusProvider, InnoSetupHelper)
            };
            if (Edition == "free")
                launchConditions = launchConditions.Append(new PreLoadBannersLaunchCondition(BannerManager)).ToArray();

            return new InteractiveSetupWorkflow(mainWindowLauncher, SetupRunner, launchConditions, UserInputHelper,
                InstallCheckRunner, PrinterHelper, SettingsBackup);
        }

        /// <summary>
        /// Builds the window after the launch conditions, when the package's version and the
        /// system's language are known.
        /// </summary>
        public void LaunchMainWindow(UserInput userInput)
        {
            // Each call builds a new launcher with new view models and registers the overlay
            // handlers again on the shared InteractionRequest.
            CreateMainWindowLauncher().LaunchMainWindow(userInput);
        }

        /// <summary>
        /// The window, its steps in the order they run, and the views that show raised interactions
        /// over the window's content.
        /// </summary>
        private IMainWindowLauncher CreateMainWindowLauncher()
        {
            // The overlay handlers read the window through the same provider that
            // MainWindowLauncher receives.
            var windowHandleProvider = new WindowHandleProvider();
            // Shared by whichever of the two progress view models this edition builds.
            var printerInstaller = new PrinterInstaller();
            var isFree = Edition == "free";

            // Steps get a view factory, not a view. Final order for server: CheckForRunningApps,
            // Start, ServiceConfig, OfflineActivation, Progress, Final, Error (7 steps). For free:
            // CheckForRunningApps, Start, ArchitectSecondChance, Progress, Final, Error (6 steps).
            var steps = new List<IWorkflowStep>
            {
                new SetupStep(WorkflowStep.CheckForRunningAppsStep, new CheckForRunningAppsViewModel(TranslationUpdater, new MutexHelper()), () => new CheckForRunningAppsView()),
                new SetupStep(WorkflowStep.StartStep, new StartViewModel(EditionProperties, TranslationUpdater, TranslationHelper,
                    LicenseCheckerBuilder, InteractionRequest, new InteractionInvoker(), PdfArchitectTool, LicenseStatusHelper, UrlOpenCommand,
                    new UpdateManager(VersionHelper, InteractionRequest, ProcessStarter), new DirectoryWrap(), new EnvironmentWrap(), SetupStatusProvider), () => new StartView())
            };
            // Added before the edition branch, so ServiceConfig sits between Start and
            // OfflineActivation.
            if (Edition == "server")
                steps.Add(new SetupStep(WorkflowStep.ServiceConfigStep, new ServiceConfigViewModel(TranslationUpdater, new DirectoryObjectPicker()), () => new ServiceConfigView()));
            if (isFree)
            {
                steps.Add(new SetupStep(WorkflowStep.ArchitectSecondChanceStep, new ArchitectSecondChanceViewModel(TranslationUpdater, PdfArchitectTool), () => new ArchitectSecondChanceView()));
                steps.Add(new SetupStep(WorkflowStep.ProgressStep, new ProgressAdOfferViewModel(PdfArchitectTool, BannerManager, TranslationUpdater, SetupRunner,
                    printerInstaller, EditionProperties, SetupStatusProvider, ProcessStarter, windowHandleProvider, UserInputHelper, PrinterHelper, SettingsBackup), () => new ProgressView()));
                steps.Add(new SetupStep(WorkflowStep.FinalStep, new FreeFinalViewModel(TranslationUpdater, UrlOpenCommand, VersionHelper, EditionProperties,
                    BannerManager, SetupStatusProvider, ProcessStarter), () => new FinalView()));
            }
            else
            {
                // Kept in a local because both the step and the view's constructor receive this
                // same view model.
                var offlineActivationViewModel = new OfflineActivationViewModel(TranslationUpdater, LicenseCheckerBuilder, LicenseStatusHelper, InteractionRequest, UrlOpenCommand);
                steps.Add(new SetupStep(WorkflowStep.OfflineActivationStep, offlineActivationViewModel, () => new OfflineActivationView(offlineActivationViewModel)));
                steps.Add(new SetupStep(WorkflowStep.ProgressStep, new ProgressViewModel(PdfArchitectTool, TranslationUpdater, SetupRunner, printerInstaller,
                    EditionProperties, SetupStatusProvider, UserInputHelper, PrinterHelper, SettingsBackup), () => new ProgressView()));
                steps.Add(new SetupStep(WorkflowStep.FinalStep, new FinalViewModel(TranslationUpdater, UrlOpenCommand, VersionHelper, EditionProperties,
                    SetupStatusProvider, ProcessStarter), () => new FinalView()));
            }
            // The error step is appended last in every edition.
            steps.Add(new SetupStep(WorkflowStep.ErrorStep, new ErrorViewModel(TranslationUpdater, SetupStatusProvider, SetupRunner, EditionProperties, UrlOpenCommand), () => new ErrorView()));

            // Each overlay view model is created once per launcher and shared by its view factory
            // and its registration, so SetInteraction reaches the view that is shown.
            var messageViewModel = new MessageViewModel(TranslationUpdater);
            var updateDownloadViewModel = new UpdateDownloadViewModel(TranslationUpdater);
            var proxySettingsViewModel = new ProxySettingsViewModel(TranslationUpdater);
            RegisterOverlay<MessageInteraction>(windowHandleProvider, () => new MessageView(messageViewModel), messageViewModel.SetInteraction);
            RegisterOverlay<UpdateDownloadInteraction>(windowHandleProvider, () => new UpdateDownloadView(updateDownloadViewModel), updateDownloadViewModel.SetInteraction);
            RegisterOverlay<ProxySettingsInteraction>(windowHandleProvider, () => new ProxySettingsView(proxySettingsViewModel), proxySettingsViewModel.SetInteraction);

            var mainWindowViewModel = new MainWindowViewModel(TranslationUpdater, VersionHelper, steps, InteractionRequest, SetupStatusProvider);
            return new MainWindowLauncher(mainWindowViewModel, windowHandleProvider);
        }

        /// <summary>
        /// Shows the interaction's view over the main window until its view model finishes it.
        /// </summary>
        private void RegisterOverlay<T>(IWindowHandleProvider windowHandleProvider, Func<UserControl> createView, Action<T, Action> setInteraction)
            where T : IInteraction
        {
            // The view is created at the first interaction of this type and reused for every later
            // one.
            var view = new Lazy<UserControl>(createView);
            InteractionRequest.Register<T>((interaction, finish) =>
            {
                // MainWindow is read each time an interaction is raised, so the window must exist
                // by then. The cast is needed to reach InteractionOverlay.
                var overlay = ((MainWindow)windowHandleProvider.MainWindow).InteractionOverlay;
                overlay.Content = view.Value;
                // The view model gets a wrapped finish callback rather than the raw one.
                setInteraction(interaction, () =>
                {
                    // Cleared before finish(), so a new interaction that finish() raises at once
                    // can set its own content without it being wiped afterwards.
                    overlay.Content = null;
                    finish();
                });
            });
        }
    }
}
