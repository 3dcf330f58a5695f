/*
 * Thin wrappers used by the install report. Tools gives the OS version text, Kernel32 gives the
 * display language id with a culture fallback, WebRequestSender posts a form and decodes the
 * answer, and NLogLogger hands out the logger the report writes to.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using NLog;
using taldario.PDFCreator.Setup.Shared.Interfaces;

namespace taldario.PDFCreator.Setup.Shared.Helper
{
    public class Tools
    {
        public string GetOsVersion()
        {
            return Environment.OSVersion.VersionString;
        }
    }

    public class Kernel32
    {
        /// <summary>
        /// The P/Invoke binding is resolved at the first call, so a missing DLL or entry point
        /// surfaces inside the try below.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern ushort GetUserDefaultUILanguage();

        /// <summary>
        /// The language id of the user's Windows display language. Where kernel32 does not exist
        /// (Mono), the id of the current UI culture.
        /// </summary>
        public int GetUserDefaultUiLanguage()
        {
            try
            {
                // The unsigned 16-bit id is widened to int.
                return GetUserDefaultUILanguage();
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                return CultureInfo.CurrentUICulture.LCID;
            }
        }
    }

    public class WebRequestSender : IWebRequestSender
    {
        public string Post(string url, IDictionary<string, string> fields, string proxyAddress, string proxyUsername, string proxyPassword)
        {
            using (var webClient = new WebClient())
            {
                // With a null or empty address, WebClient keeps its default proxy.
                if (!string.IsNullOrEmpty(proxyAddress))
                    webClient.Proxy = new WebProxy(proxyAddress) { Credentials = new NetworkCredential(proxyUsername, proxyPassword) };

                var form = new System.Collections.Specialized.NameValueCollection();
                foreach (var field in fields)
                    form.Add(field.Key, field.Value);

                // UploadValues posts the form url-encoded, and the answer's bytes are decoded as
                // UTF-8 whatever charset the server names.
                return Encoding.UTF8.GetString(webClient.UploadValues(url, form));
            }
        }
    }

    public static class NLogLogger
    {
        public static ILogger CreateLogger()
        {
            // A named logger, so NLog rules for "InstallCheck" apply to the report's messages.
            return LogManager.GetLogger("InstallCheck");
        }
    }
}
