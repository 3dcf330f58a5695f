using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Win32;
using taldario.PDFCreator.Setup.GUI;
using taldario.PDFCreator.Setup.GUI.Installer;
using taldario.PDFCreator.Setup.GUI.Workflow;
using taldario.PDFCreator.Setup.Shared.Helper;
using Xunit;

namespace taldario.PDFCreator.Setup.Tests
{
    public class SetupRunnerTests
    {
        private const string InnoSetupKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\PDFCreator_is1";

        private static SetupRunner CreateRunner(string package)
        {
            TestHelper.WritePackage(package);
            return new SetupRunner(new RuntimeFileLocationProvider(), new SetupParamsHelper(), new InnoSetupHelper());
        }

        [Fact]
        public void VersionHelper_FormatsTheVersionOfThePackage()
        {
            var runner = CreateRunner("ProductVersion=5.2.1.345\nUpgradeCode={11111111-2222-3333-4444-555555555555}");
            var versionHelper = new PDFCreatorVersionHelper(runner);

            // Before InitSetup reads the package, the runner reports 0.0.0.
            Assert.Equal("0.0.0", runner.VersionString);
            runner.InitSetup();

            Assert.Equal("5.2", versionHelper.FormatWithTwoDigits());
            Assert.Equal("5.2.1", versionHelper.FormatWithThreeDigits());
            Assert.Equal("v5.2.1 Build 345", versionHelper.FormatWithBuildNumber());
            // A package with revision 0 must also initialise without throwing.
            CreateRunner("ProductVersion=5.2.1.0\nUpgradeCode={1}").InitSetup();
        }

        [Fact]
        public void DeveloperPreview_HasRevisionZero()
        {
            var runner = CreateRunner("ProductVersion=5.3.0.0\nUpgradeCode={1}");
            runner.InitSetup();

            // Revision 0 shows as a developer preview instead of a build number.
            Assert.Equal("v5.3.0 (Developer Preview)", new PDFCreatorVersionHelper(runner).FormatWithBuildNumber());
        }

        [Fact]
        public async Task Install_ReportsActionsAndProgress_AndUpdatesPrintersOfAnOlderInstallation()
        {
            var runner = CreateRunner("ProductVersion=5.2.1.345\nUpgradeCode={11111111-2222-3333-4444-555555555555}");
            var actions = new List<string>();
            var progress = new List<string>();
            runner.CurrentActionChanged += (s, a) => actions.Add(a);
            runner.ProgressPercentageChanged += (s, p) => progress.Add(p.Current + "/" + p.Total);
            // An Inno Setup uninstall key for PDFCreator makes the run treat the install as an
            // update of an older installation. An "Updating PDFCreator" action then comes first
            // and UPDATEPRINTER=TRUE is logged. The key is deleted in the finally block so other
            // tests don't see it.
            Registry.LocalMachine.CreateSubKey(InnoSetupKey).Dispose();
            try
            {
                await runner.RunInstall(new UserInput { InstallDirectory = "/opt/PDFCreator", LanguageIso2LetterCode = "en" });
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(InnoSetupKey);
            }

            Assert.Equal(0, runner.MsiErrorCode);
            Assert.Equal(new[] { "Updating PDFCreator", "Copying files", "Registering product" }, actions);
            Assert.Equal(new[] { "1/2", "2/2" }, progress);
            Assert.Contains("UPDATEPRINTER=TRUE", File.ReadAllText(runner.LogFile));
        }

        [Fact]
        public async Task Install_OfAnUnreadablePackage_Gives1603()
        {
            var runner = CreateRunner("ProductVersion=5.2.1.345");

            await runner.RunInstall(new UserInput());

            Assert.Equal(1603, runner.MsiErrorCode);
            Assert.DoesNotContain("UPDATEPRINTER", File.ReadAllText(runner.LogFile));
        }
    }
}
