/*
 * Lists the installed printers by reading the Windows print registry and keeping those whose Port
 * value is "pdfcmon".
 */
using System.Collections.Generic;
using Microsoft.Win32;

namespace taldario.PDFCreator.Setup.GUI.Helper
{
    public class PrinterHelper : IPrinterHelper
    {
        /// <summary>
        /// The printers whose port is the PDFCreator port "pdfcmon", as Windows lists them in the
        /// registry.
        /// </summary>
        public IList<string> GetPdfCreatorPrinters()
        {
            var printers = new List<string>();
            using (var printersKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Print\Printers"))
            {
                // A missing Printers key yields an empty list, never null.
                if (printersKey == null)
                    return printers;

                foreach (var name in printersKey.GetSubKeyNames())
                {
                    using (var printerKey = printersKey.OpenSubKey(name))
                    {
                        // A subkey that cannot be opened gives null here and is skipped, as is a
                        // Port that is absent or not a string. The comparison is case-sensitive.
                        if (printerKey?.GetValue("Port") as string == "pdfcmon")
                            printers.Add(name);
                    }
                }
            }

            return printers;
        }
    }
}
