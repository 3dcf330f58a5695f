/*
 * Blocks setup while a program holding one of four named global mutexes is running, and shows a
 * warning for the one it is waiting on. IsStepRequired checks all four names through IMutexHelper.
 * ExecuteWorkflowStep then scans _mutexList in order, waits on the first mutex it finds, and
 * rescans from the top until a scan finds none. WarningMessage raises change notifications, so the
 * bound page shows each new warning as it is set.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NLog;
using taldario.PDFCreator.Setup.GUI.Helper;
using taldario.PDFCreator.Setup.GUI.Translations;
using taldario.PDFCreator.Setup.GUI.Workflow;
using taldario.PDFCreator.Setup.Helper.Translations;

namespace taldario.PDFCreator.Setup.GUI.ViewModels
{
    public class CheckForRunningAppsViewModel : TranslatableViewModelBase<CheckForRunningAppsTranslations>,
        IWorkflowViewModel
    {
        /// <summary>
        /// The Global\ prefix places each name in the machine-wide namespace, so the check also
        /// sees mutexes created in other sessions.
        /// </summary>
        public const string MsiMutexName = @"Global\_MSIExecute";
        public const string PdfCreatorMutexName = @"Global\PDFCreator-137a7751-1070-4db4-a407-83c1625762c7";
        public const string HotFolderMutexName = @"Global\HotFolder-c89655c8-6664-47cc-a579-43602aff330f";
        public const string Images2PdfMutexName = @"Global\Images2PDF-84deb3bb-9466-46fe-926c-edefd11d0924";
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly IMutexHelper _mutexHelper;
        private string _warningMessage;

        /// <summary>
        /// Pairs each mutex name with a message factory. The lambdas read Translation only when
        /// called, so the text matches the translation current at that moment. List order decides
        /// which warning appears first.
        /// </summary>
        private readonly List<Tuple<string, Func<string>>> _mutexList;

        public CheckForRunningAppsViewModel(ITranslationUpdater translationUpdater, IMutexHelper mutexHelper)
            : base(translationUpdater)
        {
            _mutexHelper = mutexHelper;
            _mutexList = new List<Tuple<string, Func<string>>>
            {
                new Tuple<string, Func<string>>(MsiMutexName, () => Translation.MsiIsRunning),
                new Tuple<string, Func<string>>(PdfCreatorMutexName, () => Translation.FormatAppIsRunning("PDFCreator")),
                new Tuple<string, Func<string>>(HotFolderMutexName, () => Translation.FormatAppIsRunning("HotFolder")),
                new Tuple<string, Func<string>>(Images2PdfMutexName, () => Translation.FormatAppIsRunning("Images2PDF"))
            };
        }

        public bool IsStepRequired(UserInput userInput)
        {
            return IsOtherAppRunning();
        }

        private bool IsOtherAppRunning()
        {
            _logger.Debug("Checking if any setup blocking applications are running");
            // Short-circuits at the first existing mutex, so later names are not queried once one
            // is found.
            return _mutexHelper.Exists(MsiMutexName) ||
                   _mutexHelper.Exists(PdfCreatorMutexName) ||
                   _mutexHelper.Exists(HotFolderMutexName) ||
                   _mutexHelper.Exists(Images2PdfMutexName);
        }

        public string WarningMessage
        {
            get => _warningMessage;
            set
            {
                _warningMessage = value;
                RaisePropertyChanged(nameof(WarningMessage));
            }
        }

        private async Task CheckForRunningApps()
        {
            // Each pass that waited returns true and triggers a full rescan, because another
            // listed mutex may still exist. For example, with both the MSI and another mutex
            // present, the MSI warning shows first, and after that mutex is released the next pass
            // shows the other warning.
            while (await WaitForRunningApps(_mutexList))
            {
                // Waiting until any mutex is closed
            }
        }

        private async Task<bool> WaitForRunningApps(List<Tuple<string, Func<string>>> mutexList)
        {
            foreach (var tuple in mutexList)
            {
                var mutex = tuple.Item1;
                if (_mutexHelper.Exists(mutex))
                {
                    WarningMessage = tuple.Item2();
                    _logger.Debug("Waiting for application with mutex " + mutex + " to close");
                    await _mutexHelper.WaitForMutex(mutex);
                    return true;
                }
            }

            return false;
        }

        public async Task ExecuteWorkflowStep(UserInput userInput)
        {
            await CheckForRunningApps();
        }

        public CloseButtonAction CloseButton()
        {
            return CloseButtonAction.CloseWithWarning;
        }
    }
}
