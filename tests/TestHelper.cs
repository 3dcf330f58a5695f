using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace taldario.PDFCreator.Setup.Tests
{
    public static class TestHelper
    {
        /// <summary>
        /// Writes the stand-in package where RuntimeFileLocationProvider looks for the MSI.
        /// </summary>
        public static void WritePackage(string content)
        {
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PDFCreator.msi"), content);
        }
    }

    /// <summary>
    /// Stands in for the vendor's servers at the addresses of the tests' App.config: answers each
    /// request with the body given for its path and keeps the last posted form.
    /// </summary>
    public sealed class TestServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        public TestServer(Func<string, string> answerForPath)
        {
            _listener.Prefixes.Add("http://127.0.0.1:18765/");
            _listener.Start();
            Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    var context = await _listener.GetContextAsync();
                    using (var reader = new StreamReader(context.Request.InputStream))
                        Form = reader.ReadToEnd().Split('&').Select(p => p.Split('='))
                            .ToDictionary(p => p[0], p => Uri.UnescapeDataString(p.Last().Replace('+', ' ')));
                    var answer = answerForPath(context.Request.Url.AbsolutePath);
                    context.Response.StatusCode = answer == null ? 404 : 200;
                    var body = Encoding.UTF8.GetBytes(answer ?? "");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
        }

        public Dictionary<string, string> Form { get; private set; }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
