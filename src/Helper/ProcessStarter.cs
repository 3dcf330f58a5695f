using System;
using System.Diagnostics;

namespace taldario.PDFCreator.Setup.Helper
{
    public class ProcessStarter : IProcessStarter
    {
        /// <summary>
        /// On Windows the already running explorer.exe of the logged on user opens the file, so it
        /// does not inherit the setup's elevation.
        /// </summary>
        public void StartUnelevated(string fileName)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                Process.Start("explorer.exe", "\"" + fileName + "\"");
            else
                Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });
        }

        public Process StartWithSameElevation(string fileName, string arguments)
        {
            return Process.Start(new ProcessStartInfo(fileName, arguments) { UseShellExecute = false });
        }
    }
}
