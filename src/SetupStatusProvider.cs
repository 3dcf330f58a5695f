/*
 * Shared, mutable state for one setup run. The provider exposes a single SetupStatus created once,
 * which other code reads and writes, for example InstallCheckRunner reading the result, step and
 * update flag. ProgressEventArgs carries MSI progress as a current position and a total.
 */
using System;
using taldario.PDFCreator.Setup.GUI.Helper;
using taldario.PDFCreator.Setup.GUI.Workflow;

namespace taldario.PDFCreator.Setup.GUI
{
    public class SetupStatusProvider : ISetupStatusProvider
    {
        public SetupStatus Status { get; } = new SetupStatus();
    }

    public class SetupStatus
    {
        public bool IsUpdate { get; set; }

        public WorkflowStep CurrentStep { get; set; }

        public bool IsCompleted { get; set; }

        public SetupResult Result { get; set; }

        public ExitReason ErrorReason { get; set; }

        public enum ExitReason
        {
            Unknown,
            GenericMsiError,
            PrinterError,
        }

        public int MsiExitCode { get; set; }
    }

    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(int current, int total)
        {
            Current = current;
            Total = total;
        }

        public int Current { get; }
        public int Total { get; }

    }
}
