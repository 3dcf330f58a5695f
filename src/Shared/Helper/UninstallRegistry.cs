using Microsoft.Win32;

namespace taldario.PDFCreator.Setup.Shared.Helper
{
    /// <summary>
    /// The programs that Windows lists as installed, under the 64-bit and the 32-bit uninstall keys.
    /// </summary>
    public static class UninstallRegistry
    {
        public static bool HasEntry(string name)
        {
            return KeyExists(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + name)
                   || KeyExists(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\" + name);
        }

        private static bool KeyExists(string path)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(path))
                return key != null;
        }
    }
}
