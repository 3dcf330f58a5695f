using System.Collections.Generic;

namespace taldario.PDFCreator.Setup.Shared.Interfaces
{
    public interface IWebRequestSender
    {
        /// <summary>
        /// Posts the fields as a form and returns the answer's body. A proxy is used only where
        /// its address is given.
        /// </summary>
        string Post(string url, IDictionary<string, string> fields, string proxyAddress, string proxyUsername, string proxyPassword);
    }
}
