/*
 * Checks the install report that InstallCheckRunner posts. Each test builds a free-edition
 * program, sets its setup status and runs the runner against a local TestServer that answers the
 * install-check path with an id. The static _server field keeps the last server, so a test can
 * read more posted form fields after Report returns.
 */
using System;
using Microsoft.Win32;
using taldario.PDFCreator.Setup.GUI;
using taldario.PDFCreator.Setup.GUI.Workflow;
using taldario.PDFCreator.Setup.Shared.Helper;
using Xunit;

namespace taldario.PDFCreator.Setup.Tests
{
    public class InstallCheckRunnerTests
    {
        private static TestServer _server;

        private static string Report(Action<SetupStatus> setStatus, UserInput userInput, string field)
        {
            var program = WorkflowTests.CreateProgram("free");
            setStatus(program.SetupStatusProvider.Status);
            using (_server = new TestServer(path => path == "/install-check" ? "id42\n" : null))
            {
                // The start time lies 95.7 s back and the report must say "95", so the duration is
                // sent in whole seconds, cut off rather than rounded to the nearest second.
                program.InstallCheckRunner.Run(userInput, DateTime.Now.AddSeconds(-95.7));
                // The ?. gives null when no form reached the server.
                return _server.Form?[field];
            }
        }

        private static string ExitStatusFor(SetupResult result, bool isCompleted)
        {
            return Report(status =>
            {
                status.Result = result;
                status.IsCompleted = isCompleted;
            }, new UserInput(), "ExitStatus");
        }

        [Fact]
        public void Report_IsSent_AndTheInstallIdHandedToTheArchitectInstaller()
        {
            var userInput = new UserInput { LanguageIso2LetterCode = "de", PdfArchitectIsSelected = true };

            Assert.Equal("5.2.1.345", Report(status => status.CurrentStep = WorkflowStep.FinalStep, userInput, "Version"));
            Assert.Equal("de", _server.Form["Language"]);
            Assert.Equal("95", _server.Form["InstallDurationS"]);
            Assert.Equal("6", _server.Form["InitialMessageHandling"]);
            Assert.Equal("setup_default", _server.Form["Campaign"]);
            // The server's answer "id42\n" comes back without its line break and prefixed with
            // pdfc_ as the Architect installer's CmpId in the current user's registry, next to the
            // campaign.
            using (var key = Registry.CurrentUser.OpenSubKey(@"Software\taldario\PDFArchitect\Setup"))
            {
                Assert.Equal("pdfc_id42", key.GetValue("CmpId"));
                Assert.Equal("setup_default", key.GetValue("Campaign"));
            }
        }

        [Fact]
        public void ExitStatus_ResultFirst_ThenCompletedCountsAsFailed_ElseAborted()
        {
            Assert.Equal("CompletedWithWarnings", ExitStatusFor(SetupResult.SuccessWithProblems, true));
            Assert.Equal("CompletedSuccessfully", ExitStatusFor(SetupResult.Success, true));
            // A Failed result reports Failed even though the run completed, and Unknown with
            // IsCompleted false reports AbortedByUser.
            Assert.Equal("Failed", ExitStatusFor(SetupResult.Failed, true));
            Assert.Equal("AbortedByUser", ExitStatusFor(SetupResult.Unknown, false));
        }

        [Fact]
        public void Components_ListTheSelectedOnesInOrder()
        {
            Assert.Equal("PDFARCHITECT,HOTFOLDER,IMAGES2PDF", Report(status => { },
                new UserInput { PdfArchitectIsSelected = true, HotFolderIsSelected = true, Images2PdfIsSelected = true }, "Components"));
            Assert.Equal("HOTFOLDER", Report(status => { }, new UserInput { HotFolderIsSelected = true }, "Components"));
            // With no component selected, the field is sent empty rather than left out.
            Assert.Equal("", Report(status => { }, new UserInput(), "Components"));
        }
    }
}
