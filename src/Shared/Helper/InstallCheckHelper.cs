/*
 * Merges the run's fields with the machine's fields, posts them through IWebRequestSender to the
 * configured address, logs the address, and wraps the trimmed answer as the install id. The proxy
 * settings come from SetupRuntimeProperties.
 */
using System.Configuration;
using System.Linq;
using NLog;
using taldario.PDFCreator.Setup.Shared.Interfaces;

namespace taldario.PDFCreator.Setup.Shared.Helper
{
    /// <summary>
    /// Sends the install report to the address in the program's settings (InstallCheckUrl).
    /// </summary>
    public class InstallCheckHelper
    {
        private readonly SetupRuntimeProperties _runtimeProperties;
        private readonly IWebRequestSender _webRequestSender;
        private readonly ILogger _logger;

        /// <summary>
        /// Sent by name, so AbortedByUser is posted as "AbortedByUser".
        /// </summary>
        public enum ExitStatus
        {
            CompletedSuccessfully,
            CompletedWithWarnings,
            AbortedByUser,
            Failed
        }

        /// <summary>
        /// None is the only value, so the ExitReason field always reads "None".
        /// </summary>
        public enum ExitReason
        {
            None
        }

        public InstallCheckHelper(SetupRuntimeProperties runtimeProperties, IWebRequestSender webRequestSender, ILogger logger)
        {
            _runtimeProperties = runtimeProperties;
            _webRequestSender = webRequestSender;
            _logger = logger;
        }

        /// <summary>
        /// The result holds the install id that the server answers.
        /// </summary>
        public InstallCheckResult RunInstallCheck(InstallCheckProperties properties)
        {
            // ToDictionary throws on a duplicate key. The run's keys and the machine's keys in
            // InstallCheckProperties and SetupRuntimeProperties do not overlap.
            var fields = properties.Fields.Concat(_runtimeProperties.Fields).ToDictionary(f => f.Key, f => f.Value);
            // The AppSettings indexer yields null when InstallCheckUrl is missing from the
            // configuration.
            var url = ConfigurationManager.AppSettings["InstallCheckUrl"];
            _logger.Info("Sending the install report to " + url);

            var answer = _webRequestSender.Post(url, fields, _runtimeProperties.ProxyAddress,
                _runtimeProperties.ProxyUsername, _runtimeProperties.ProxyPassword);

            // Trim removes surrounding whitespace and line breaks, so an answer of "1234\r\n"
            // gives the install id "1234".
            var result = new InstallCheckResult(answer.Trim());
            _logger.Info("Install id: " + result.InstallId);
            return result;
        }
    }

    public class InstallCheckResult
    {
        public InstallCheckResult(string installId)
        {
            InstallId = installId;
        }

        public string InstallId { get; }
    }
}
