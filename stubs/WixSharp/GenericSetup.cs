// Stand-in for WixSharp (which wraps Windows Installer): the "package" is a text file of Name=Value lines
// (ProductVersion, UpgradeCode); an install logs, reports its steps and records the version under the
// upgrade code in HKCU\Software\WixSharpStandIn\UpgradeCodes, where AppSearch reads it back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.Win32;
using WixSharp.CommonTasks;

namespace WixSharp.UI
{
    public class GenericSetup
    {
        /// <summary>
        /// Two fixed action names stand in for a Windows Installer run, and nothing is copied or
        /// registered beyond the version value.
        /// </summary>
        private static readonly string[] Steps = { "Copying files", "Registering product" };
        private readonly string _msiFile;

        public GenericSetup(string msiFile, bool enableLoging)
        {
            _msiFile = msiFile;
            // The version comes from a Name=Value text line, not from the properties of a Windows
            // Installer database; without that line it stays null here.
            ReadPackage(msiFile).TryGetValue("ProductVersion", out var version);
            ProductVersion = version;
            if (enableLoging)
                LogFile = Path.Combine(Path.GetTempPath(), $"{Path.GetFileNameWithoutExtension(msiFile)}_{DateTime.Now:yyyyMMdd_HHmmss}.log");
        }

        public event EventHandler ActionStarted;
        public event EventHandler ProgressChanged;
        public event Action SetupComplete;

        public string ProductVersion { get; }
        public string LogFile { get; }
        public int MsiErrorCode { get; private set; }
        public string CurrentActionName { get; private set; }
        public int ProgressCurrentPosition { get; private set; }
        public int ProgressTotal { get; private set; }

        public void StartInstall(string arguments)
        {
            Task.Run(() => Install(arguments));
        }

        private void Install(string arguments)
        {
            try
            {
                // The service account's password stays out of the log, which the error page offers to open.
                Log("Install " + _msiFile + " " + Regex.Replace(arguments, "SERVICE_PASSWORD=\".*?\"(?= [A-Z_]+=|$)", "SERVICE_PASSWORD=**********"));
                var package = ReadPackage(_msiFile);
                if (!package.TryGetValue("UpgradeCode", out var upgradeCode) || !package.TryGetValue("ProductVersion", out var version) || !Version.TryParse(version, out _))
                    throw new InvalidDataException("The package lacks a valid ProductVersion or UpgradeCode.");

                ProgressTotal = Steps.Length;
                for (var i = 0; i < Steps.Length; i++)
                {
                    CurrentActionName = Steps[i];
                    Log("Action: " + CurrentActionName);
                    ActionStarted?.Invoke(this, EventArgs.Empty);
                    ProgressCurrentPosition = i + 1;
                    ProgressChanged?.Invoke(this, EventArgs.Empty);
                }

                AppSearch.RecordProductVersion(upgradeCode, version);
                MsiErrorCode = 0;
                Log("Installation completed, exit code 0");
            }
            catch (Exception ex)
            {
                // Each failure gives 1603 here, whereas a Windows Installer run can also end with
                // other error codes.
                MsiErrorCode = 1603;
                Log("Installation failed, exit code 1603: " + ex.Message);
            }
            finally
            {
                SetupComplete?.Invoke();
            }
        }

        private void Log(string line)
        {
            if (LogFile != null)
                File.AppendAllText(LogFile, $"{DateTime.Now:s} {line}{Environment.NewLine}");
        }

        private static Dictionary<string, string> ReadPackage(string file)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var line in File.ReadAllLines(file))
            {
                var separator = line.IndexOf('=');
                if (separator > 0)
                    values[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }

            return values;
        }
    }
}

namespace WixSharp.CommonTasks
{
    public static class AppSearch
    {
        private const string UpgradeCodesKey = @"Software\WixSharpStandIn\UpgradeCodes";

        /// <returns>The version recorded for the upgrade code, or null.</returns>
        public static Version GetProductVersionFromUpgradeCode(string upgradeCode)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(UpgradeCodesKey))
            {
                return key?.GetValue(upgradeCode) is string text && Version.TryParse(text, out var version) ? version : null;
            }
        }

        internal static void RecordProductVersion(string upgradeCode, string version)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(UpgradeCodesKey))
            {
                key.SetValue(upgradeCode, version);
            }
        }
    }
}
