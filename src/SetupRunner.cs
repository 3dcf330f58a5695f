/*
 * Wraps a WixSharp GenericSetup for the MSI and runs the install asynchronously. The GenericSetup
 * is created lazily, on first use. Until then, the version, log file and error code properties
 * return placeholder values, so InitSetup must run first for them to be real. RunInstall forwards
 * the MSI's action and progress events, builds the arguments from the user input and finishes when
 * the setup signals completion.
 */
using System;
using System.Threading.Tasks;
using taldario.PDFCreator.Setup.GUI.Installer;
using taldario.PDFCreator.Setup.GUI.Workflow;
using taldario.PDFCreator.Setup.Shared.Helper;
using WixSharp.UI;

namespace taldario.PDFCreator.Setup.GUI
{
    public class SetupRunner : ISetupRunner
    {
        private readonly ISetupParamsHelper _setupParamsHelper;
        private readonly IInnoSetupHelper _innoSetupHelper;
        private readonly Lazy<GenericSetup> _genericSetup;

        public event EventHandler<ProgressEventArgs> ProgressPercentageChanged;

        public event EventHandler<string> CurrentActionChanged;

        public string VersionString
        {
            get
            {
                // Reading Value would create the setup. Checking IsValueCreated first keeps these
                // getters from loading the MSI.
                if (!_genericSetup.IsValueCreated)
                {
                    return "0.0.0";
                }
                return _genericSetup.Value.ProductVersion;
            }
        }

        public string LogFile
        {
            get
            {
                if (!_genericSetup.IsValueCreated)
                {
                    return null;
                }
                return _genericSetup.Value.LogFile;
            }
        }

        public int MsiErrorCode
        {
            get
            {
                if (!_genericSetup.IsValueCreated)
                {
                    return 0;
                }
                return _genericSetup.Value.MsiErrorCode;
            }
        }

        public SetupRunner(IRuntimeFileLocationProvider runtimeFileLocationProvider,
            ISetupParamsHelper setupParamsHelper, IInnoSetupHelper innoSetupHelper)
        {
            _setupParamsHelper = setupParamsHelper;
            _innoSetupHelper = innoSetupHelper;

            // Creation is deferred, so building the runner does not open the MSI file.
            _genericSetup = new Lazy<GenericSetup>(() =>
            {
                return new GenericSetup(runtimeFileLocationProvider.MsiFilePath, true);
            });
        }

        /// <summary>
        /// Forces the lazy setup to be created, so the version and other properties return real
        /// values from then on.
        /// </summary>
        public void InitSetup()
        {
            var _ = _genericSetup.Value;
        }

        public async Task RunInstall(UserInput userInput)
        {
            var msiSetup = _genericSetup.Value;
            msiSetup.ActionStarted += (sender, a) =>
            {
                // The handlers read the current action and position from msiSetup itself rather
                // than from the event arguments.
                CurrentActionChanged?.Invoke(this, msiSetup.CurrentActionName);
            };

            msiSetup.ProgressChanged += (sender, a) =>
            {
                ProgressPercentageChanged?.Invoke(this, new ProgressEventArgs(msiSetup.ProgressCurrentPosition, msiSetup.ProgressTotal));
            };

            var setupArgs = _setupParamsHelper.GetSetupArgs(userInput);

            // When an earlier Inno Setup install is present, an update action is reported and
            // UPDATEPRINTER=TRUE is added to the arguments.
            if (_innoSetupHelper.IsPdfcreatorInnoSetupInstalled())
            {
                CurrentActionChanged?.Invoke(this, "Updating PDFCreator");
                setupArgs += " UPDATEPRINTER=TRUE";
            }

            // The task source turns the SetupComplete callback into something that can be awaited.
            // It is subscribed before StartInstall, so the signal cannot be missed.
            var tcs = new TaskCompletionSource<bool>();
            msiSetup.SetupComplete += () =>
            {
                tcs.SetResult(true);
            };

            msiSetup.StartInstall(setupArgs);

            // The method finishes only once SetupComplete has fired.
            await tcs.Task;
        }
    }
}
