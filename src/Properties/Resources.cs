/*
 * Reads the Campaign string from the embedded Resources table.
 */
using System.Resources;

namespace taldario.PDFCreator.Setup.GUI.Properties
{
    /// <summary>
    /// The strings of Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static readonly ResourceManager ResourceManager =
            new ResourceManager("taldario.PDFCreator.Setup.GUI.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// ResourceManager.GetString returns null when the key is missing.
        /// </summary>
        public static string Campaign => ResourceManager.GetString("Campaign");
    }
}
