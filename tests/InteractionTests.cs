/*
 * Drives the message, proxy-settings and update-download view models the way the interaction
 * framework does. An InteractionRequest hands a raised interaction to the view model registered
 * through SetInteraction, and the task from RaiseAsync stays open until a command of that view
 * model finishes it. The update test calls SetInteraction itself and downloads from a local
 * TestServer, and the file is kept only when its hash equals the one the interaction carries.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using taldario.Obsidian.Trigger;
using taldario.PDFCreator.Setup.GUI.Interactions;
using taldario.PDFCreator.Setup.GUI.ViewModels;
using taldario.PDFCreator.Setup.Helper.Translations;
using Xunit;

namespace taldario.PDFCreator.Setup.Tests
{
    public class InteractionTests
    {
        private readonly InteractionRequest _interactionRequest = new InteractionRequest();
        private readonly TranslationUpdater _translationUpdater = new TranslationUpdater();

        [Fact]
        public async Task Message_ShowsTheButtonsOfItsOptions_AndAnswersThePressedOne()
        {
            var viewModel = new MessageViewModel(_translationUpdater);
            _interactionRequest.Register<MessageInteraction>(viewModel.SetInteraction);
            var expected = new Dictionary<MessageOptions, string>
            {
                [MessageOptions.OK] = "OK", [MessageOptions.YesNo] = "Yes,No"
            };

            foreach (var options in expected)
            {
                var message = new MessageInteraction("Continue?", options.Key, MessageIcon.Question);
                // RaiseAsync is not awaited yet, because the dialog must already show its text and
                // buttons while the interaction is still pending.
                var raised = _interactionRequest.RaiseAsync(message);
                Assert.Equal("Continue?", viewModel.Text);
                Assert.Equal(options.Value, string.Join(",", viewModel.Buttons.Select(b => b.Value)));
                Assert.False(raised.IsCompleted);

                // Pressing the last button, OK in the first case and No in the second, must
                // complete the task and store that key as the Response.
                var last = viewModel.Buttons.Last().Key;
                viewModel.ButtonCommand.Execute(last);
                await raised;
                Assert.Equal(last, message.Response);
            }
        }

        [Fact]
        public async Task ProxySettings_OkKeepsTheEdits_CancelDoesNotSucceed()
        {
            var viewModel = new ProxySettingsViewModel(_translationUpdater);
            _interactionRequest.Register<ProxySettingsInteraction>(viewModel.SetInteraction);
            var accepted = new ProxySettingsInteraction("proxy:8080", "jane", "pw");
            var cancelled = new ProxySettingsInteraction(null, null, null);

            var raised = _interactionRequest.RaiseAsync(accepted);
            Assert.Equal("jane", viewModel.Username);
            // An address edited after the dialog opened is copied back into the interaction on OK,
            // together with Success.
            viewModel.Address = "127.0.0.1:3128";
            viewModel.OkCommand.Execute(null);
            await raised;
            raised = _interactionRequest.RaiseAsync(cancelled);
            // Cancel completes the interaction too, but leaves Success false.
            viewModel.CancelCommand.Execute(null);
            await raised;

            Assert.Equal(("127.0.0.1:3128", true), (accepted.Address, accepted.Success));
            Assert.False(cancelled.Success);
        }

        [Fact]
        public async Task UpdateDownload_KeepsTheSetupOnlyWhenItsHashMatches()
        {
            var viewModel = new UpdateDownloadViewModel(_translationUpdater);
            var matching = new UpdateDownloadInteraction("5.3.0", "http://127.0.0.1:18765/download/setup.exe", "78E731027D8FD50ED642340B7C9A63B3");
            // The damaged interaction reuses the same URL with a different expected hash, so the
            // same served bytes must be refused.
            var damaged = new UpdateDownloadInteraction("5.3.0", matching.Url, "00000000000000000000000000000000");

            // The server answers every path with "message", so both downloads get identical bytes.
            using (new TestServer(path => "message"))
            {
                viewModel.SetInteraction(matching, () => { });
                await viewModel.DownloadCommand.ExecuteAsync(null);
                viewModel.SetInteraction(damaged, () => { });
                await viewModel.DownloadCommand.ExecuteAsync(null);
            }

            Assert.True(matching.Success);
            // The accepted download stays on disk at TempSetupPath with the served body.
            Assert.Equal("message", File.ReadAllText(matching.TempSetupPath));
            Assert.False(damaged.Success);
            // After the refused download, the view model shows the translated DownloadFailed text.
            Assert.Equal(viewModel.Translation.DownloadFailed, viewModel.UpdateMessage);
        }
    }
}
