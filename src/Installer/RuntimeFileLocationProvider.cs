using System;
using System.IO;

namespace taldario.PDFCreator.Setup.GUI.Installer
{
    /// <summary>
    /// The MSI and the PDF Architect installer lie beside the running program.
    /// </summary>
    public class RuntimeFileLocationProvider : IRuntimeFileLocationProvider
    {
        public string MsiFilePath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PDFCreator.msi");

        public string PdfArchitectInstallerPath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PDFArchitect.exe");
    }
}
