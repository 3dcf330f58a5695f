/*
 * Contracts for the install step: the MSI command line, the paths of the bundled installers and
 * adding the PDFCreator printers.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using taldario.PDFCreator.Setup.GUI.Workflow;

namespace taldario.PDFCreator.Setup.GUI.Installer
{
    public interface ISetupParamsHelper
    {
        string GetSetupArgs(UserInput userInput);
    }

    public interface IRuntimeFileLocationProvider
    {
        string MsiFilePath { get; }

        string PdfArchitectInstallerPath { get; }
    }

    public interface IPrinterInstaller
    {
        /// <summary>
        /// With an empty list only "PDFCreator" is added. The result is false when any printer
        /// failed.
        /// </summary>
        Task<bool> InstallOrUpdatePrinterIfRequired(string installDirectory, IList<string> missingPrinters);
    }
}
