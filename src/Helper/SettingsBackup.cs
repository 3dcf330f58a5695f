using Microsoft.Win32;

namespace taldario.PDFCreator.Setup.GUI.Helper
{
    /// <summary>
    /// Keeps the user's settings (a subtree under HKEY_CURRENT_USER) safe from the install: stored
    /// before it, written back after it.
    /// </summary>
    public class SettingsBackup : ISettingsBackup
    {
        private readonly string _settingsKeyPath;
        private readonly string _backupKeyPath;

        public SettingsBackup()
            : this(@"Software\taldario\PDFCreator\Settings", @"Software\taldario\PDFCreator\SettingsBackup")
        {
        }

        /// <param name="settingsKeyPath">Relative to HKEY_CURRENT_USER.</param>
        /// <param name="backupKeyPath">Relative to HKEY_CURRENT_USER.</param>
        public SettingsBackup(string settingsKeyPath, string backupKeyPath)
        {
            _settingsKeyPath = settingsKeyPath;
            _backupKeyPath = backupKeyPath;
        }

        public void StoreSettings()
        {
            Registry.CurrentUser.DeleteSubKeyTree(_backupKeyPath, false);
            CopyKey(_settingsKeyPath, _backupKeyPath);
        }

        public void RestoreSettings()
        {
            using (var backup = Registry.CurrentUser.OpenSubKey(_backupKeyPath))
            {
                if (backup == null)
                    return;
            }

            Registry.CurrentUser.DeleteSubKeyTree(_settingsKeyPath, false);
            CopyKey(_backupKeyPath, _settingsKeyPath);
            Registry.CurrentUser.DeleteSubKeyTree(_backupKeyPath, false);
        }

        /// <summary>
        /// Copies the whole subtree, values with their kinds. A missing source copies nothing.
        /// </summary>
        private static void CopyKey(string sourcePath, string targetPath)
        {
            using (var source = Registry.CurrentUser.OpenSubKey(sourcePath))
            {
                if (source == null)
                    return;

                using (var target = Registry.CurrentUser.CreateSubKey(targetPath))
                {
                    foreach (var name in source.GetValueNames())
                        target.SetValue(name, source.GetValue(name, null, RegistryValueOptions.DoNotExpandEnvironmentNames), source.GetValueKind(name));
                }

                foreach (var subKey in source.GetSubKeyNames())
                    CopyKey(sourcePath + @"\" + subKey, targetPath + @"\" + subKey);
            }
        }
    }
}
