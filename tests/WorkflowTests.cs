/*
 * Tests the setup program's workflow pieces against the real registry, a local HTTP listener and a
 * package file in the test output folder, using the editions "free", "professional" and "server".
 * Each test builds its objects through CreateProgram or directly, then checks user defaults,
 * restrictions, setup arguments, settings backup, running-app detection, translation and update
 * offers. Registry keys, port 18765 and PDFCreator.msi are shared between tests, which is why the
 * assembly turns off parallel test runs.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using taldario.PDFCreator.Setup.GUI;
using taldario.PDFCreator.Setup.GUI.Helper;
using taldario.PDFCreator.Setup.GUI.Installer;
using taldario.PDFCreator.Setup.GUI.Interactions;
using taldario.PDFCreator.Setup.GUI.LaunchConditions;
using taldario.PDFCreator.Setup.GUI.Manager;
using taldario.PDFCreator.Setup.GUI.ViewModels;
using taldario.PDFCreator.Setup.GUI.Workflow;
using Xunit;

namespace taldario.PDFCreator.Setup.Tests
{
    public class WorkflowTests
    {
        /// <summary>
        /// Records the user input instead of showing a window, so Run returns without any user
        /// action.
        /// </summary>
        private class RecordingMainWindowLauncher : IMainWindowLauncher
        {
            public UserInput UserInput;

            public void LaunchMainWindow(UserInput userInput) => UserInput = userInput;
        }

        public static Program CreateProgram(string edition, string version = "5.2.1.345")
        {
            TestHelper.WritePackage($"ProductVersion={version}\nUpgradeCode={{1}}");
            var program = new Program(edition);
            program.SetupRunner.InitSetup();
            return program;
        }

        [Fact]
        public void SetupRun_BacksUpSettings_LaunchesTheWindowWithDefaults_AndSendsTheReport()
        {
            // Every path on the server answers "id7". The test expects the report's exit status to
            // be AbortedByUser, as no window ever returns a choice.
            var program = CreateProgram("free");
            var launcher = new RecordingMainWindowLauncher();
            // A printer value under Settings is what the workflow's SettingsBackup should copy
            // into SettingsBackup.
            Registry.CurrentUser.CreateSubKey(@"Software\taldario\PDFCreator\Settings").SetValue("Printer", "PDFCreator");
            try
            {
                using (var server = new TestServer(path => "id7"))
                {
                    new InteractiveSetupWorkflow(launcher, program.SetupRunner, new ILaunchCondition[] { new PreLoadBannersLaunchCondition(program.BannerManager) },
                        program.UserInputHelper, program.InstallCheckRunner, program.PrinterHelper, program.SettingsBackup).Run();

                    Assert.True(launcher.UserInput.PdfArchitectIsSelected);
                    Assert.Equal("AbortedByUser", server.Form["ExitStatus"]);
                    Assert.Equal("PDFCreator", Registry.CurrentUser.OpenSubKey(@"Software\taldario\PDFCreator\SettingsBackup").GetValue("Printer"));
                }
            }
            finally
            {
                // Deleting the whole product tree removes both Settings and SettingsBackup, so
                // later tests start without either key.
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\taldario\PDFCreator");
            }
        }

        [Fact]
        public void DefaultUserInput_FollowsTheEditionAndTheSystemLanguage()
        {
            // The expected install directory is built from this variable: "/opt" plus
            // "PDFCreator".
            Environment.SetEnvironmentVariable("PROGRAMFILES", "/opt");
            var culture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
                var free = CreateProgram("free").UserInputHelper.GenerateDefaultUserInput();
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("fr-FR");
                // French is not among the available languages ("en" and "de", as the translation
                // test asserts), so the expected code for fr-FR is "en".
                var professional = CreateProgram("professional").UserInputHelper.GenerateDefaultUserInput();

                Assert.Equal(("de", true, true, true), (free.LanguageIso2LetterCode, free.PdfArchitectIsSelected, free.HotFolderIsSelected, free.DesktopShortcutIsSelected));
                Assert.Equal(("en", false, true), (professional.LanguageIso2LetterCode, professional.PdfArchitectIsSelected, professional.Images2PdfIsSelected));
                Assert.Equal(Path.Combine("/opt", "PDFCreator"), professional.InstallDirectory);
            }
            finally
            {
                // Only the culture is put back.
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void Restrictions_ClearWhatTheEditionDoesNotOffer()
        {
            var userInput = new UserInput { PdfArchitectIsSelected = true, HotFolderIsSelected = true };

            // The server edition is expected to clear PDF Architect while leaving HotFolder as it
            // was.
            CreateProgram("server").UserInputHelper.ApplyRestrictions(userInput);

            Assert.False(userInput.PdfArchitectIsSelected);
            Assert.True(userInput.HotFolderIsSelected);
        }

        [Fact]
        public void SetupArgs_HoldEveryChoice_AndTheServiceAccountOnlyWhereSet()
        {
            var userInput = new UserInput { InstallDirectory = @"C:\PDFCreator", LanguageIso2LetterCode = "de", Images2PdfIsSelected = true };
            var helper = new SetupParamsHelper();

            // Shows the argument order; DESKTOP_SHORTCUT is "0" because that choice was never set,
            // and only the selected component appears.
            Assert.Equal("INSTALLDIR=\"C:\\PDFCreator\" LANGUAGE=\"de\" DESKTOP_SHORTCUT=\"0\" COMPONENTS=\"IMAGES2PDF\"", helper.GetSetupArgs(userInput));

            userInput.ServiceUsername = "svc@example.org";
            userInput.ServicePassword = "secret";
            // The service account pair is expected only once both values are set, appended at the
            // end.
            Assert.EndsWith(" SERVICE_USER=\"svc@example.org\" SERVICE_PASSWORD=\"secret\"", helper.GetSetupArgs(userInput));
        }

        [Fact]
        public void SettingsBackup_RestoresWhatWasStored_AndDropsTheBackup()
        {
            const string settings = @"Software\taldario\Test\Settings", backup = @"Software\taldario\Test\Backup";
            var settingsBackup = new SettingsBackup(settings, backup);
            using (var key = Registry.CurrentUser.CreateSubKey(settings + @"\Printers"))
                key.SetValue("Count", 2, RegistryValueKind.DWord);
            try
            {
                // Copies the Printers subkey into the backup key before the settings tree is
                // replaced.
                settingsBackup.StoreSettings();
                Registry.CurrentUser.DeleteSubKeyTree(settings);
                Registry.CurrentUser.CreateSubKey(settings).SetValue("Installed", "yes");
                // The restore is expected to replace the settings key as a whole: the later
                // "Installed" value is gone, the DWord Count comes back as 2, and the backup key
                // is deleted.
                settingsBackup.RestoreSettings();

                Assert.Equal(2, Registry.CurrentUser.OpenSubKey(settings + @"\Printers").GetValue("Count"));
                Assert.Null(Registry.CurrentUser.OpenSubKey(settings).GetValue("Installed"));
                Assert.Null(Registry.CurrentUser.OpenSubKey(backup));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\taldario\Test");
            }
        }

        [Fact]
        public async Task RunningApp_HoldsTheStepUntilItsMutexIsGone()
        {
            var program = CreateProgram("free");
            var viewModel = new CheckForRunningAppsViewModel(program.TranslationUpdater, new MutexHelper());
            // With no mutex of that name present, the step is not needed.
            Assert.False(viewModel.IsStepRequired(new UserInput()));

            // The mutex is created without being owned; its name existing is enough to make the
            // step required.
            var mutex = new Mutex(false, CheckForRunningAppsViewModel.HotFolderMutexName);
            Assert.True(viewModel.IsStepRequired(new UserInput()));
            var step = viewModel.ExecuteWorkflowStep(new UserInput());
            // After 700 ms the step must still be waiting, with the warning naming HotFolder.
            await Task.Delay(700);

            Assert.False(step.IsCompleted);
            Assert.Equal(viewModel.Translation.FormatAppIsRunning("HotFolder"), viewModel.WarningMessage);
            mutex.Dispose();
            // Once the mutex is disposed, the step has to finish within 3 seconds or WhenAny
            // returns the delay instead.
            Assert.Same(step, await Task.WhenAny(step, Task.Delay(3000)));
        }

        [Fact]
        public void LanguageSwitch_TranslatesRegisteredViewModels()
        {
            var program = CreateProgram("free");
            var viewModel = new ErrorViewModel(program.TranslationUpdater, program.SetupStatusProvider, program.SetupRunner, program.EditionProperties, program.UrlOpenCommand);
            var changed = false;
            // The flag uses |= so any Translation change event sets it, whatever other events
            // follow.
            viewModel.PropertyChanged += (s, e) => changed |= e.PropertyName == nameof(viewModel.Translation);

            // The language is chosen by display name; the expected result is Iso2 "de" and German
            // text for error 1603.
            program.TranslationHelper.SetLanguage("Deutsch");

            Assert.True(changed);
            Assert.Equal("de", program.TranslationHelper.CurrentLanguage.Iso2);
            Assert.StartsWith("Bei der Installation", viewModel.Translation.FormatErrorDuringSetup(1603));
            Assert.Equal(new[] { "en", "de" }, program.TranslationHelper.GetAvailableLanguages().Select(l => l.Iso2));
        }

        [Fact]
        public async Task Update_IsOfferedOnlyWhenNewer_AndNotFromABadAddress()
        {
            var program = CreateProgram("free");
            UpdateDownloadInteraction offered = null;
            // The handler records the offered interaction and finishes it at once, so every check
            // returns without a download.
            program.InteractionRequest.Register<UpdateDownloadInteraction>((interaction, finish) =>
            {
                offered = interaction;
                finish();
            });
            var info = "Version=5.3.0.100\nDownloadUrl=http://127.0.0.1:18765/download/setup.exe\nMd5=abc";
            var updateManager = new UpdateManager(program.VersionHelper, program.InteractionRequest, program.ProcessStarter);

            // The server's lambda reads the captured info variable, so each later assignment
            // changes the answer for /update-info; null gives a 404.
            using (new TestServer(path => path == "/update-info" ? info : null))
            {
                Assert.False(await updateManager.CheckAndMaybeInstallUpdate(CancellationToken.None));
                Assert.Equal(("5.3.0.100", "abc"), (offered.OnlineVersion, offered.Md5Hash));

                // Resetting to null lets the final assertion cover the equal version, the 404 and
                // the closed listener.
                offered = null;
                info = "Version=5.2.1.345\nDownloadUrl=x\nMd5=abc";
                Assert.False(await updateManager.CheckAndMaybeInstallUpdate(CancellationToken.None));
                info = null;
                Assert.False(await updateManager.CheckAndMaybeInstallUpdate(CancellationToken.None));
            }
            Assert.False(await updateManager.CheckAndMaybeInstallUpdate(CancellationToken.None));
            Assert.Null(offered);
        }
    }
}
