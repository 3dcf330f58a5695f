/*
 * Contracts for the setup's helpers: the default choices, the PDFCreator printers, the settings
 * backup, waiting on named mutexes and the install check.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using taldario.PDFCreator.Setup.GUI.Workflow;

namespace taldario.PDFCreator.Setup.GUI.Helper
{
    public interface IUserInputHelper
    {
        UserInput GenerateDefaultUserInput();

        /// <summary>
        /// Clears the choices that the edition does not offer.
        /// </summary>
        void ApplyRestrictions(UserInput userInput);
    }

    public interface IPrinterHelper
    {
        IList<string> GetPdfCreatorPrinters();
    }

    public interface ISettingsBackup
    {
        void StoreSettings();

        void RestoreSettings();
    }

    public interface IMutexHelper
    {
        /// <summary>
        /// True also when the mutex exists but cannot be opened for lack of rights.
        /// </summary>
        bool Exists(string mutexName);

        /// <summary>
        /// Polls Exists until it answers false.
        /// </summary>
        Task WaitForMutex(string mutexName);
    }

    public interface IInstallCheckRunner
    {
        void Run(UserInput userInput, DateTime? startTime);
    }
}
