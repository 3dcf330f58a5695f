using System;
using System.Diagnostics;

namespace taldario.PDFCreator.Setup.Helper
{
    public interface IPDFCreatorVersionHelper
    {
        Version GetApplicationVersion();

        string FormatWithTwoDigits();

        string FormatWithThreeDigits();

        string FormatWithBuildNumber();
    }

    public interface IProcessStarter
    {
        /// <summary>
        /// Starts the file with the rights of the logged on user, not those of the setup.
        /// </summary>
        void StartUnelevated(string fileName);

        Process StartWithSameElevation(string fileName, string arguments);
    }
}
