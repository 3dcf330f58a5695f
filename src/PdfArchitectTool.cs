/*
 * Handles PDF Architect alongside the PDFCreator setup. It detects an existing installation,
 * writes the campaign values its installer reads, and copies the bundled installer into the chosen
 * install directory, optionally starting it there.
 */
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using taldario.PDFCreator.Setup.GUI.Installer;
using taldario.PDFCreator.Setup.GUI.Workflow;
using taldario.PDFCreator.Setup.Shared.Helper;

namespace taldario.PDFCreator.Setup.GUI
{
    public class PdfArchitectTool : IPdfArchitectTool
    {
        private readonly IRuntimeFileLocationProvider _runtimeFileLocationProvider;

        public PdfArchitectTool(IRuntimeFileLocationProvider runtimeFileLocationProvider)
        {
            _runtimeFileLocationProvider = runtimeFileLocationProvider;
        }

        public bool IsInstalled()
        {
            return UninstallRegistry.HasEntry("PDF Architect");
        }

        /// <summary>
        /// The PDF Architect installer reads these values from the user's registry.
        /// </summary>
        public void SetCmpValues(PdfArchitectParameters parameters)
        {
            // CreateSubKey opens the key when it already exists, so earlier values are
            // overwritten.
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\taldario\PDFArchitect\Setup"))
            {
                key.SetValue("Campaign", parameters.Campaign);
                key.SetValue("CmpId", parameters.CmpId);
                // Stored as the string "True" or "False".
                key.SetValue("IsUpdate", parameters.IsUpdate.ToString());
            }
        }

        public void CopyInstallerToInstallDir(UserInput userInput)
        {
            CopyInstaller(userInput);
        }

        /// <summary>
        /// Starts the copied installer silently and does not wait for it.
        /// </summary>
        public void CopyAndInstallInBackground(UserInput userInput)
        {
            // The copy is run, not the bundled file, and the process is neither awaited nor
            // checked.
            Process.Start(CopyInstaller(userInput), "/VERYSILENT /NORESTART");
        }

        private string CopyInstaller(UserInput userInput)
        {
            var source = _runtimeFileLocationProvider.PdfArchitectInstallerPath;
            // For example, PDFArchitect.exe and the directory C:\PDFCreator give
            // C:\PDFCreator\PDFArchitect.exe.
            var target = Path.Combine(userInput.InstallDirectory, Path.GetFileName(source));
            // The install directory may not exist yet when this runs. CreateDirectory does nothing
            // when it already exists.
            Directory.CreateDirectory(userInput.InstallDirectory);
            // Overwrites an earlier copy of the installer.
            File.Copy(source, target, true);
            return target;
        }
    }
}
