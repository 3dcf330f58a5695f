using System.Collections.Generic;
using taldario.PDFCreator.Setup.GUI.Workflow;

namespace taldario.PDFCreator.Setup.GUI.Installer
{
    public class SetupParamsHelper : ISetupParamsHelper
    {
        /// <summary>
        /// The MSI properties for the user's choices, e.g.
        /// INSTALLDIR="C:\PDFCreator" LANGUAGE="de" DESKTOP_SHORTCUT="1" COMPONENTS="HOTFOLDER".
        /// The service account is added only where a user name is set.
        /// </summary>
        public string GetSetupArgs(UserInput userInput)
        {
            var components = new List<string>();
            if (userInput.HotFolderIsSelected)
                components.Add("HOTFOLDER");
            if (userInput.Images2PdfIsSelected)
                components.Add("IMAGES2PDF");

            var args = $"INSTALLDIR=\"{userInput.InstallDirectory}\" LANGUAGE=\"{userInput.LanguageIso2LetterCode}\""
                       + $" DESKTOP_SHORTCUT=\"{(userInput.DesktopShortcutIsSelected ? 1 : 0)}\" COMPONENTS=\"{string.Join(",", components)}\"";

            if (!string.IsNullOrEmpty(userInput.ServiceUsername))
                args += $" SERVICE_USER=\"{userInput.ServiceUsername}\" SERVICE_PASSWORD=\"{userInput.ServicePassword}\"";

            return args;
        }
    }
}
