/*
 * Drives an update overlay. It shows the offered version, downloads the setup into a temp file on
 * request, compares the file's MD5 hash with the expected one and reports the path through the
 * interaction. Cancelling stops the web client and ends the interaction unsuccessfully. A failed
 * download or a hash mismatch keeps the overlay open with a failure message.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using taldario.Obsidian;
using taldario.PDFCreator.Setup.GUI.Interactions;
using taldario.PDFCreator.Setup.GUI.Translations;
using taldario.PDFCreator.Setup.Helper.Translations;

namespace taldario.PDFCreator.Setup.GUI.ViewModels
{
    public class UpdateDownloadViewModel : OverlayViewModelBase<UpdateDownloadInteraction, UpdateDownloadTranslation>
    {
        /// <summary>
        /// The source is created once per view model, and once cancelled it stays cancelled.
        /// </summary>
        private readonly CancellationTokenSource _downloadCancellationTokenSource = new CancellationTokenSource();
        private int _progress;
        private string _cancelButtonText;
        private string _updateMessage;

        public UpdateDownloadViewModel(ITranslationUpdater translationUpdater) : base(translationUpdater)
        {
            // The button reads "No" before a download and "Cancel" while one runs.
            CancelButtonText = Translation.No;
            CancelCommand = new DelegateCommand(CancelExecute);
            DownloadCommand = new AsyncCommand(DownloadExecute);
        }

        public AsyncCommand DownloadCommand { get; }
        public ICommand CancelCommand { get; }

        /// <summary>
        /// Runs when a new interaction arrives. UpdateHeader has a private setter without
        /// notification, so its change is raised here by hand.
        /// </summary>
        protected override void HandleInteractionObjectChanged()
        {
            UpdateHeader = Translation.GetUpdateHeader(Interaction.OnlineVersion);
            UpdateMessage = Translation.UpdateAvailable;
            RaisePropertyChanged(nameof(UpdateHeader));
        }

        public int Progress
        {
            get => _progress;
            set
            {
                _progress = value;
                RaisePropertyChanged(nameof(Progress));
            }
        }

        public string CancelButtonText
        {
            get => _cancelButtonText;
            set
            {
                _cancelButtonText = value;
                RaisePropertyChanged(nameof(CancelButtonText));
            }
        }

        public string UpdateHeader { get; private set; }

        public string UpdateMessage
        {
            get => _updateMessage;
            set
            {
                _updateMessage = value;
                RaisePropertyChanged(nameof(UpdateMessage));
            }
        }

        private void CancelExecute(object obj)
        {
            // Cancelling the token aborts a running download through the registered CancelAsync.
            // The interaction ends unsuccessfully whether or not a download was running.
            _downloadCancellationTokenSource.Cancel();
            Interaction.Success = false;
            FinishInteraction();
        }

        private async Task DownloadExecute(object o)
        {
            CancelButtonText = Translation.Cancel;

            // GetTempFileName creates an empty file that the download then fills. On success it is
            // handed to the caller, and a hash mismatch or web error deletes it.
            var tempSetupFilename = Path.GetTempFileName();

            try
            {
                using (var webClient = new WebClient())
                using (_downloadCancellationTokenSource.Token.Register(webClient.CancelAsync))
                {
                    webClient.DownloadProgressChanged += WebClient_DownloadProgressChanged;
                    await webClient.DownloadFileTaskAsync(new Uri(Interaction.Url), tempSetupFilename);
                }

                // The expected hash is compared case-insensitively, so an upper-case hex value
                // still matches the lower-case one computed here.
                var isIntegrityIntact = string.Compare(GetMd5FileHash(tempSetupFilename), Interaction.Md5Hash,
                    StringComparison.InvariantCultureIgnoreCase) == 0;

                if (!isIntegrityIntact)
                {
                    ShowDownloadFailed();
                    TryDeleteTempFile(tempSetupFilename);
                    return;
                }

                Interaction.Success = true;
                Interaction.TempSetupPath = tempSetupFilename;
                FinishInteraction();
            }
            catch (WebException)
            {
                TryDeleteTempFile(tempSetupFilename);

                // A cancelled download also ends in a WebException. The token tells it apart from
                // a network error, which instead leaves the overlay open showing the failure.
                if (_downloadCancellationTokenSource.IsCancellationRequested)
                {
                    Interaction.Success = false;
                    FinishInteraction();
                    return;
                }

                ShowDownloadFailed();
            }
        }

        /// <summary>
        /// Resets the button text and the progress bar, so the overlay looks like it did before the
        /// download.
        /// </summary>
        private void ShowDownloadFailed()
        {
            UpdateMessage = Translation.DownloadFailed;
            CancelButtonText = Translation.No;
            Progress = 0;
        }

        /// <summary>
        /// Deletion errors are ignored, so a leftover temp file does not change the outcome.
        /// </summary>
        private void TryDeleteTempFile(string path)
        {
            try
            {
                File.Delete(path);
            }
            catch
            {
            }
        }

        private void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            Progress = e.ProgressPercentage;
        }

        /// <summary>
        /// Returns the hash as lowercase hex without separators. For example, bytes 0A 1B become
        /// "0a1b".
        /// </summary>
        private static string GetMd5FileHash(string filename)
        {
            using (var file = File.OpenRead(filename))
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(file);
                return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
            }
        }

        public override string Title => "";
    }
}
