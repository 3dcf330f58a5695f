using taldario.Obsidian.Interaction;

namespace taldario.PDFCreator.Setup.GUI.Interactions
{
    /// <summary>
    /// Offers a newer setup. Success and TempSetupPath are set once it is downloaded.
    /// </summary>
    public class UpdateDownloadInteraction : IInteraction
    {
        public UpdateDownloadInteraction(string onlineVersion, string url, string md5Hash)
        {
            OnlineVersion = onlineVersion;
            Url = url;
            Md5Hash = md5Hash;
        }

        public string OnlineVersion { get; }
        public string Url { get; }
        public string Md5Hash { get; }
        public bool Success { get; set; }
        public string TempSetupPath { get; set; }
    }

    /// <summary>
    /// Edits the proxy settings. Success is set only when the user accepts them.
    /// </summary>
    public class ProxySettingsInteraction : IInteraction
    {
        public ProxySettingsInteraction(string address, string username, string password)
        {
            Address = address;
            Username = username;
            Password = password;
        }

        public string Address { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public bool Success { get; set; }
    }
}
