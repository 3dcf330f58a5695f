/*
 * Works out the default install folder. It reads ApplicationPath from the machine-wide registry
 * key, falls back to the PROGRAMFILES folder plus PDFCreator when that value is missing or empty,
 * and returns a fixed path if any exception is thrown.
 */
using System;
using Microsoft.Win32;
using taldario.PDFCreator.Setup.Shared.Installer;
using SystemInterface.IO;

namespace taldario.PDFCreator.Setup.GUI
{
    public class DefaultInstallPathProvider : IDefaultInstallPathProvider
    {
        public string GetPath()
        {
            try
            {
                using (var registryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\taldario\PDFCreator\Program"))
                {
                    var appPath = registryKey?.GetValue("ApplicationPath")?.ToString();
                    return !string.IsNullOrEmpty(appPath) ? appPath : PathSafe.Combine(Environment.GetEnvironmentVariable("PROGRAMFILES"), "PDFCreator");
                }
            }
            catch (Exception)
            {
                // Any exception, such as a refused registry read, ends up here.
                return @"C:\Program Files\PDFCreator";
            }
        }
    }
}
