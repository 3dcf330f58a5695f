using System;
using Microsoft.Win32;
using taldario.PDFCreator.Setup.GUI;
using taldario.PDFCreator.Setup.GUI.Installer;
using taldario.PDFCreator.Setup.GUI.Workflow;
using taldario.PDFCreator.Setup.Shared.Helper;
using Xunit;

namespace taldario.PDFCreator.Setup.Tests
{
    public class InstallCheckRunnerTests
    {
        private static TestServer _server;

        private static string Report(SetupStatusProvider statusProvider, UserInput userInput, string field)
        {
            TestHelper.WritePackage("ProductVersion=5.2.1.345\nUpgradeCode={1}");
            var runner = new SetupRunner(new RuntimeFileLocationProvider(), new SetupParamsHelper(), new InnoSetupHelper());
            runner.InitSetup();
            using (_server = new TestServer(path => path == "/install-check" ? "id42\n" : null))
            {
                new InstallCheckRunner(statusProvider, EditionProperties.ForEdition("free"), new PDFCreatorVersionHelper(runner),
                    new PdfArchitectTool(new RuntimeFileLocationProvider())).Run(userInput, DateTime.Now.AddSeconds(-95.7));
                return _server.Form?[field];
            }
        }

        private static string ExitStatusFor(SetupResult result, bool isCompleted)
        {
            var statusProvider = new SetupStatusProvider();
            statusProvider.Status.Result = result;
            statusProvider.Status.IsCompleted = isCompleted;
            return Report(statusProvider, new UserInput(), "ExitStatus");
        }

        [Fact]
        public void Report_IsSent_AndTheInstallIdHandedToTheArchitectInstaller()
        {
            var statusProvider = new SetupStatusProvider();
            statusProvider.Status.CurrentStep = WorkflowStep.FinalStep;
            var userInput = new UserInput { LanguageIso2LetterCode = "de", PdfArchitectIsSelected = true };

            Assert.Equal("5.2.1.345", Report(statusProvider, userInput, "Version"));
            Assert.Equal("de", _server.Form["Language"]);
            Assert.Equal("95", _server.Form["InstallDurationS"]);
            Assert.Equal("6", _server.Form["InitialMessageHandling"]);
            Assert.Equal("setup_default", _server.Form["Campaign"]);
            using (var key = Registry.CurrentUser.OpenSubKey(@"Software\taldario\PDFArchitect\Setup"))
            {
                Assert.Equal("pdfc_id42", key.GetValue("CmpId"));
                Assert.Equal("setup_default", key.GetValue("Campaign"));
            }
        }

        [Fact]
        public void ExitStatus_ResultFirst_ThenCompletedCountsAsAborted_ElseFailed()
        {
            Assert.Equal("CompletedWithWarnings", ExitStatusFor(SetupResult.SuccessWithProblems, true));
            Assert.Equal("CompletedSuccessfully", ExitStatusFor(SetupResult.Success, true));
            Assert.Equal("AbortedByUser", ExitStatusFor(SetupResult.Failed, true));
            Assert.Equal("Failed", ExitStatusFor(SetupResult.Unknown, false));
        }

        [Fact]
        public void Components_ListTheSelectedOnesInOrder()
        {
            Assert.Equal("PDFARCHITECT,HOTFOLDER,IMAGES2PDF", Report(new SetupStatusProvider(),
                new UserInput { PdfArchitectIsSelected = true, HotFolderIsSelected = true, Images2PdfIsSelected = true }, "Components"));
            Assert.Equal("HOTFOLDER", Report(new SetupStatusProvider(), new UserInput { HotFolderIsSelected = true }, "Components"));
            Assert.Equal("", Report(new SetupStatusProvider(), new UserInput(), "Components"));
        }
    }
}
