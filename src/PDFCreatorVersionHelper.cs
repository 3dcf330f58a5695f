/*
 * Formats the application version, parsed from the setup runner's version string, in two-part,
 * three-part and prefixed four-part forms.
 */
using System;
using taldario.PDFCreator.Setup.Helper;
using taldario.PDFCreator.Setup.Shared.Helper;

namespace taldario.PDFCreator.Setup.GUI
{
    public class PDFCreatorVersionHelper : IPDFCreatorVersionHelper
    {
        private readonly ISetupRunner _setupRunner;

        public PDFCreatorVersionHelper(ISetupRunner setupRunner)
        {
            _setupRunner = setupRunner;
        }

        /// <summary>
        /// The string is parsed on every call, so the result follows whatever the runner reports at
        /// that moment.
        /// </summary>
        public Version GetApplicationVersion()
        {
            return new Version(_setupRunner.VersionString);
        }

        public string FormatWithTwoDigits()
        {
            var version = GetApplicationVersion();
            return string.Format("{0}.{1}", version.Major, version.Minor);
        }

        public string FormatWithThreeDigits()
        {
            var version = GetApplicationVersion();
            return string.Format("{0}.{1}.{2}", version.Major, version.Minor, version.Build);
        }

        public string FormatWithBuildNumber()
        {
            var version = GetApplicationVersion();
            var versionString = string.Format("v{0}.{1}.{2}", version.Major, version.Minor, version.Build);

            if (version.Revision == 0)
                versionString += " (Developer Preview)";
            else
                versionString += string.Format(" Build {0}", version.Revision);

            return versionString;
        }
    }
}
