using Microsoft.Win32;

namespace taldario.PDFCreator.Setup.Shared.Helper
{
    public class TerminalServerDetection : ITerminalServerDetection
    {
        /// <summary>
        /// True on a terminal server in application mode (TSAppCompat = 1), not in a mere remote
        /// session.
        /// </summary>
        public bool IsTerminalServer()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Terminal Server"))
                return key?.GetValue("TSAppCompat") as int? == 1;
        }
    }
}
