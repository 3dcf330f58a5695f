using Microsoft.Win32;

namespace taldario.PDFCreator.Setup.Shared.Helper
{
    public class InnoSetupHelper : IInnoSetupHelper
    {
        public bool IsPdfcreatorInnoSetupInstalled()
        {
            return KeyExists(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\PDFCreator_is1")
                   || KeyExists(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\PDFCreator_is1");
        }

        private static bool KeyExists(string path)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(path))
                return key != null;
        }
    }
}
