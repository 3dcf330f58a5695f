/*
 * Fetches the update info with HttpClient and parses it into key=value pairs. When the online
 * version is newer, it raises an UpdateDownloadInteraction and starts the downloaded setup with
 * the same elevation. Every failure, cancellation included, is logged as a warning and answered
 * with false.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using taldario.Obsidian.Trigger;
using taldario.PDFCreator.Setup.GUI.Interactions;
using taldario.PDFCreator.Setup.Helper;

namespace taldario.PDFCreator.Setup.GUI.Manager
{
    /// <summary>
    /// Reads the update information (Version, DownloadUrl and Md5 lines) from the address in the
    /// program's settings (UpdateInfoUrl) and offers a newer setup for download.
    /// </summary>
    public class UpdateManager : IUpdateManager
    {
        private readonly IPDFCreatorVersionHelper _versionHelper;
        private readonly IInteractionRequest _interactionRequest;
        private readonly IProcessStarter _processStarter;
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public UpdateManager(IPDFCreatorVersionHelper versionHelper, IInteractionRequest interactionRequest, IProcessStarter processStarter)
        {
            _versionHelper = versionHelper;
            _interactionRequest = interactionRequest;
            _processStarter = processStarter;
        }

        /// <summary>
        /// A cancelled token, an unreachable address or bad data answer false.
        /// </summary>
        public async Task<bool> CheckAndMaybeInstallUpdate(CancellationToken cancellationToken)
        {
            try
            {
                // Throws OperationCanceledException, which the catch turns into false.
                cancellationToken.ThrowIfCancellationRequested();
                // A missing setting leaves url null, so GetAsync throws and the result is false.
                var url = ConfigurationManager.AppSettings["UpdateInfoUrl"];

                string answer;
                using (var client = new HttpClient())
                using (var response = await client.GetAsync(url, cancellationToken))
                {
                    // A non-success status throws, so the body is never parsed.
                    response.EnsureSuccessStatusCode();
                    answer = await response.Content.ReadAsStringAsync();
                }

                // Each line is trimmed, which also drops a trailing \r, and split only at its
                // first '='. For example, "DownloadUrl=a=b" keeps "a=b". Lines without '=' are
                // dropped, and a repeated key makes ToDictionary throw.
                var values = answer.Split('\n')
                    .Select(line => line.Trim().Split(new[] { '=' }, 2))
                    .Where(parts => parts.Length == 2)
                    .ToDictionary(parts => parts[0].Trim(), parts => parts[1].Trim());

                // A missing key or an unparsable version throws and ends in false.
                var onlineVersion = new Version(values["Version"]);
                var downloadUrl = values["DownloadUrl"];
                var md5 = values["Md5"];

                // Equal versions are not offered. A missing part compares lower, so 5.1 read
                // online is older than 5.1.0.
                if (onlineVersion <= _versionHelper.GetApplicationVersion())
                    return false;

                // Checked again so that a cancellation while the info was fetched shows no dialog.
                cancellationToken.ThrowIfCancellationRequested();
                var interaction = new UpdateDownloadInteraction(onlineVersion.ToString(), downloadUrl, md5);
                await _interactionRequest.RaiseAsync(interaction);

                if (!interaction.Success)
                    return false;

                // True tells the caller that this setup should exit.
                _processStarter.StartWithSameElevation(interaction.TempSetupPath, "");
                return true;
            }
            catch (Exception ex)
            {
                _logger.Warn("No update installed: " + ex.Message);
                return false;
            }
        }
    }
}
