/*
 * Exercises the wizard's step view models directly. Each test builds a program for an edition with
 * WorkflowTests.CreateProgram and wires a view model from its parts. It then calls
 * ExecuteWorkflowStep with a UserInput, drives commands, and checks the returned step, the
 * UserInput and the texts shown. RecordMessages answers every message interaction at once and
 * keeps its text. Progress runs the progress step on a written package, with a shell script placed
 * first on PATH as rundll32.exe whose exit code decides whether printer setup works, and then
 * builds the error and final steps over the resulting status.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using taldario.PDFCreator.Setup.GUI;
using taldario.PDFCreator.Setup.GUI.Installer;
using taldario.PDFCreator.Setup.GUI.Interactions;
using taldario.PDFCreator.Setup.GUI.ViewModels;
using taldario.PDFCreator.Setup.GUI.Workflow;
using taldario.PDFCreator.Setup.Shared.Helper;
using SystemInterface;
using SystemInterface.IO;
using taldario.Obsidian;
using Xunit;

namespace taldario.PDFCreator.Setup.Tests
{
    public class StepTests
    {
        private static readonly string InstallDirectory = Path.Combine(Path.GetTempPath(), "StepTests", "PDFCreator");

        /// <summary>
        /// Real directory and environment wrappers are passed, so the start step checks write
        /// access on the actual file system.
        /// </summary>
        private static StartViewModel StartStep(Program p) => new StartViewModel(p.EditionProperties, p.TranslationUpdater, p.TranslationHelper,
            p.LicenseCheckerBuilder, p.InteractionRequest, new InteractionInvoker(), p.PdfArchitectTool, p.LicenseStatusHelper, p.UrlOpenCommand,
            null, new DirectoryWrap(), new EnvironmentWrap(), p.SetupStatusProvider);

        private static MessageInteraction RecordMessages(Program program)
        {
            // One instance is reused for all messages, so a test sees the text of the last message
            // shown.
            var recorded = new MessageInteraction(null, MessageOptions.OK, MessageIcon.Error);
            program.InteractionRequest.Register<MessageInteraction>((message, finish) =>
            {
                recorded.Text = message.Text;
                // Calling finish completes the raised interaction at once, so a command awaiting
                // the message doesn't block the test.
                finish();
            });
            return recorded;
        }

        [Fact]
        public async Task Start_CompletesOnceTheInstallDirectoryIsWritable()
        {
            var program = WorkflowTests.CreateProgram("free");
            var message = RecordMessages(program);
            var start = StartStep(program);
            // The first attempt targets a folder under /proc, which can't be written, so it must
            // fail with the no-access message and leave the step open.
            var userInput = new UserInput { LanguageIso2LetterCode = "de", InstallDirectory = "/proc/no-access" };

            var step = start.ExecuteWorkflowStep(userInput);
            await start.StartInstallCommand.ExecuteAsync(null);
            Assert.False(step.IsCompleted);
            Assert.StartsWith(start.Translation.NoAccessToPath, message.Text);
            // The German language in the UserInput switches the button text to German.
            Assert.Equal("Installieren", start.InstallButtonText);

            // Setting a folder copies it into the UserInput at once. StartsWith allows for a
            // product folder being added after it.
            start.InstallDirectory = @"C:\";
            Assert.StartsWith(@"C:\", userInput.InstallDirectory);
            // Choosing the temp StepTests folder must end as InstallDirectory, so PDFCreator is
            // appended to the chosen parent folder before install starts.
            start.InstallDirectory = Path.GetDirectoryName(InstallDirectory);
            await start.StartInstallCommand.ExecuteAsync(null);
            Assert.True(step.IsCompleted);
            Assert.Equal(InstallDirectory, userInput.InstallDirectory);
        }

        [Fact]
        public async Task Start_OfALicensedEdition_RefusesEveryKey()
        {
            var program = WorkflowTests.CreateProgram("professional");
            var message = RecordMessages(program);
            var start = StartStep(program);
            var step = start.ExecuteWorkflowStep(new UserInput { LanguageIso2LetterCode = "en", InstallDirectory = InstallDirectory });

            // For the professional edition, this well-formed key is refused by the check, and the
            // install attempt then fails with the activation-failed message. The key ends up
            // upper-cased.
            start.LicenseKey = "abcde-fghij-klmno-pqrst-uvwxy-z1234";
            await start.CheckLicenseKeyCommand.ExecuteAsync(null);
            Assert.Equal(start.Translation.LicenseStatusInvalidLicenseKey, start.LicenseStatus.StatusString);
            await start.StartInstallCommand.ExecuteAsync(null);

            Assert.Equal("ABCDE-FGHIJ-KLMNO-PQRST-UVWXY-Z1234", start.LicenseKey);
            Assert.Equal(start.Translation.LicenseActivationFailed, message.Text);
            Assert.False(step.IsCompleted);
            // A key of the wrong shape is flagged as a syntax error as soon as it is set, without
            // running the check command.
            start.LicenseKey = "abc";
            Assert.Equal(start.Translation.InvalidLicenseKeySyntax, start.LicenseStatus.StatusString);
        }

        [Fact]
        public void ArchitectSecondChance_DeclineIsFinal_AcceptSelectsIt()
        {
            var program = WorkflowTests.CreateProgram("free");
            var declined = new UserInput();
            var accepted = new UserInput();
            var decline = new ArchitectSecondChanceViewModel(program.TranslationUpdater, program.PdfArchitectTool);
            var accept = new ArchitectSecondChanceViewModel(program.TranslationUpdater, program.PdfArchitectTool);

            // The second-chance step is only needed while PDF Architect is not selected.
            Assert.False(decline.IsStepRequired(new UserInput { PdfArchitectIsSelected = true }));
            Assert.True(decline.IsStepRequired(declined));
            var declineStep = decline.ExecuteWorkflowStep(declined);
            // Declining records Decline and leaves Architect unselected, while accepting records
            // Accept and selects it.
            decline.ContinueWithoutArchitectCommand.Execute(null);
            accept.ExecuteWorkflowStep(accepted);
            accept.ContinueWithArchitectCommand.Execute(null);

            Assert.True(declineStep.IsCompleted);
            Assert.Equal((PdfArchitectSecondChance.Decline, false), (declined.PdfArchitectSecondChanceSelection, declined.PdfArchitectIsSelected));
            Assert.Equal((PdfArchitectSecondChance.Accept, true), (accepted.PdfArchitectSecondChanceSelection, accepted.PdfArchitectIsSelected));
        }

        [Fact]
        public void ServiceAccount_IsTakenIntoTheUserInput_AndSwitchingClearsIt()
        {
            var viewModel = new ServiceConfigViewModel(WorkflowTests.CreateProgram("server").TranslationUpdater, new DirectoryObjectPicker());
            var userInput = new UserInput();
            var step = viewModel.ExecuteWorkflowStep(userInput);

            // Turning off the system account enables the user fields. Apply then copies name and
            // password into the UserInput and completes the step.
            viewModel.UseSystemAccount = false;
            viewModel.Username = "svc@example.org";
            viewModel.Password = "secret";
            viewModel.ApplyCommand.Execute(null);

            Assert.True(step.IsCompleted);
            Assert.True(viewModel.UserSelectionEnabled);
            Assert.Equal(("svc@example.org", "secret"), (userInput.ServiceUsername, userInput.ServicePassword));
            // Switching back to the system account clears the username in the UserInput.
            viewModel.UseSystemAccount = true;
            Assert.Equal("", userInput.ServiceUsername);
        }

        [Fact]
        public void OfflineActivation_BuildsTheRequest_AndRefusesEveryAnswer()
        {
            var program = WorkflowTests.CreateProgram("professional");
            var viewModel = new OfflineActivationViewModel(program.TranslationUpdater, program.LicenseCheckerBuilder, program.LicenseStatusHelper,
                program.InteractionRequest, program.UrlOpenCommand);
            // Offline activation is only needed when the UserInput enables it.
            Assert.False(viewModel.IsStepRequired(new UserInput()));
            viewModel.ExecuteWorkflowStep(new UserInput { LicenseKey = "abcde-fghij-klmno-pqrst-uvwxy-z1234", OfflineActivationIsEnabled = true });

            // The request string is a three-character prefix followed by Base64 of UTF-8 text that
            // starts with the upper-cased key and a bar.
            var request = Encoding.UTF8.GetString(Convert.FromBase64String(viewModel.OfflineActivationString.Substring(3)));
            Assert.StartsWith("ABCDE-FGHIJ-KLMNO-PQRST-UVWXY-Z1234|", request);

            // Answers are judged as they are set: first a blank one, then one of the wrong form,
            // then a well-formed LSA answer built from the request that is still refused, which
            // leaves Continue disabled.
            viewModel.LicenseServerAnswer = " ";
            Assert.Equal(viewModel.Translation.LicenseServerAnswerIsEmpty, viewModel.LicenseStatus.StatusString);
            viewModel.LicenseServerAnswer = "not an answer";
            Assert.Equal(viewModel.Translation.LsaWrongFormat, viewModel.LicenseStatus.StatusString);
            viewModel.LicenseServerAnswer = "LSA" + Convert.ToBase64String(Encoding.UTF8.GetBytes(request + "|signature"));
            Assert.Equal(viewModel.Translation.LicenseStatusInvalidLicenseKey, viewModel.LicenseStatus.StatusString);
            Assert.False(viewModel.ContinueButtonCommand.CanExecute(null));
        }

        private static async Task<(SetupStatus, ErrorViewModel, FinalViewModel)> Progress(string package, bool printerToolWorks)
        {
            var program = WorkflowTests.CreateProgram("professional");
            TestHelper.WritePackage(package);
            // A placeholder Architect installer is put next to the test binaries, and the success
            // test expects it copied into the install directory.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PDFArchitect.exe"), "installer");
            var toolFolder = Path.Combine(Path.GetTempPath(), "StepTests", "printer-tool");
            Directory.CreateDirectory(toolFolder);
            var tool = Path.Combine(toolFolder, "rundll32.exe");
            // The script exits with 0 or 1 as printerToolWorks asks. chmod makes it runnable, and
            // its folder goes ahead of the others on PATH.
            File.WriteAllText(tool, "#!/bin/sh\nexit " + (printerToolWorks ? 0 : 1) + "\n");
            Process.Start("chmod", "+x " + tool).WaitForExit();
            var path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", toolFolder + Path.PathSeparator + path);
            try
            {
                var viewModel = new ProgressViewModel(program.PdfArchitectTool, program.TranslationUpdater, program.SetupRunner, new PrinterInstaller(),
                    program.EditionProperties, program.SetupStatusProvider, program.UserInputHelper, program.PrinterHelper, program.SettingsBackup);
                await viewModel.ExecuteWorkflowStep(new UserInput { InstallDirectory = InstallDirectory, LanguageIso2LetterCode = "en" });
            }
            finally
            {
                // PATH is restored even when the step throws, so later tests find their usual
                // tools.
                Environment.SetEnvironmentVariable("PATH", path);
            }

            // The error and final view models are built after the run, so they read the finished
            // status.
            return (program.SetupStatusProvider.Status,
                new ErrorViewModel(program.TranslationUpdater, program.SetupStatusProvider, program.SetupRunner, program.EditionProperties, program.UrlOpenCommand),
                new FinalViewModel(program.TranslationUpdater, program.UrlOpenCommand, program.VersionHelper, program.EditionProperties,
                    program.SetupStatusProvider, program.ProcessStarter));
        }

        [Fact]
        public async Task Progress_Success_LeadsToTheFinalStep()
        {
            var (status, error, final) = await Progress("ProductVersion=5.2.1.345\nUpgradeCode={1}", true);

            Assert.Equal((SetupResult.Success, true), (status.Result, status.IsCompleted));
            Assert.True(File.Exists(Path.Combine(InstallDirectory, "PDFArchitect.exe")));
            // After a success the error step is skipped and the final step is shown.
            Assert.False(error.IsStepRequired(null));
            Assert.True(final.IsStepRequired(null));
            Assert.True(final.PrioritySupportCommand.CanExecute(null));
            var step = final.ExecuteWorkflowStep(new UserInput { InstallDirectory = InstallDirectory });
            // Starting PDFCreator from the final step completes that step.
            final.StartPDFCreatorCommand.Execute(null);
            Assert.True(step.IsCompleted);
        }

        [Fact]
        public async Task Progress_PrinterFailure_IsSuccessWithProblems()
        {
            var (status, error, final) = await Progress("ProductVersion=5.2.1.345\nUpgradeCode={1}", false);

            // A printer failure still counts as a success with problems, and the MSI exit code
            // stays -1.
            Assert.Equal((SetupResult.SuccessWithProblems, SetupStatus.ExitReason.PrinterError, -1), (status.Result, status.ErrorReason, status.MsiExitCode));
            Assert.True(final.IsStepRequired(null));
            Assert.False(error.IsStepRequired(null));
        }

        [Fact]
        public async Task Progress_MsiFailure_LeadsToTheErrorStepWithItsCode()
        {
            var (status, error, final) = await Progress("ProductVersion=5.2.1.345", true);

            Assert.Equal((SetupResult.Failed, SetupStatus.ExitReason.GenericMsiError, 1603), (status.Result, status.ErrorReason, status.MsiExitCode));
            Assert.False(final.IsStepRequired(null));
            Assert.True(error.IsStepRequired(null));
            var step = error.ExecuteWorkflowStep(null);
            // The error text is formatted with that exit code, and the log file it offers exists
            // on disk.
            Assert.Equal(error.Translation.FormatErrorDuringSetup(1603), error.ErrorMessage);
            Assert.True(File.Exists(error.LogFile));
            // The error step stays open after it is shown.
            Assert.False(step.IsCompleted);
        }
    }
}
