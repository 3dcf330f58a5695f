using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace taldario.PDFCreator.Setup.GUI.Installer
{
    /// <summary>
    /// Adds printers on the PDFCreator port with Windows' printer tool (printui.dll).
    /// </summary>
    public class PrinterInstaller : IPrinterInstaller
    {
        /// <summary>
        /// Adds each missing printer, or the printer "PDFCreator" when none is missing. False when any
        /// of them failed.
        /// </summary>
        public Task<bool> InstallOrUpdatePrinterIfRequired(string installDirectory, IList<string> missingPrinters)
        {
            return Task.Run(() =>
            {
                var printers = missingPrinters.Any() ? missingPrinters : new List<string> { "PDFCreator" };
                var success = true;
                foreach (var printer in printers)
                    success &= AddPrinter(printer);
                return success;
            });
        }

        private static bool AddPrinter(string name)
        {
            var startInfo = new ProcessStartInfo("rundll32.exe", $"printui.dll,PrintUIEntry /if /b \"{name}\" /r \"pdfcmon\" /m \"PDFCreator\"")
            {
                UseShellExecute = false,
                CreateNoWindow = true
            };

            try
            {
                using (var process = Process.Start(startInfo))
                {
                    process.WaitForExit();
                    return process.ExitCode == 0;
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
