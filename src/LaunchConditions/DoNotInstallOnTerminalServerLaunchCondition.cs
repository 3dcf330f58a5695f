/*
 * Blocks setup on terminal servers. On other machines it returns true. Otherwise it shows an error
 * that offers more information, opens a web page if the user answers Yes, and returns false either
 * way.
 */
using Translatable;
using taldario.PDFCreator.Setup.GUI.Commands;
using taldario.PDFCreator.Setup.GUI.Translations;
using taldario.PDFCreator.Setup.Shared.Helper;
using System.Windows;

namespace taldario.PDFCreator.Setup.GUI.LaunchConditions
{
    public class DoNotInstallOnTerminalServerLaunchCondition : LaunchConditionBase
    {
        private readonly ITerminalServerDetection _terminalServerDetection;
        private readonly IUrlOpenCommand _urlOpenCommand;

        public DoNotInstallOnTerminalServerLaunchCondition(ITranslationFactory translationFactory,
            ITerminalServerDetection terminalServerDetection, IUrlOpenCommand urlOpenCommand) : base(translationFactory)
        {
            _terminalServerDetection = terminalServerDetection;
            _urlOpenCommand = urlOpenCommand;
        }

        public override bool CheckCondition()
        {
            if (!_terminalServerDetection.IsTerminalServer())
                return true;

            // The two translated texts are joined by a blank line. The Yes/No answer only decides
            // whether the page opens, not whether setup continues.
            if (MessageBox.Show(Translation.TerminalServerIsRequired + "\n\n" + Translation.LikeToLearnMoreAboutPDFCreatorTs,
                Translation.ErrorCaption, MessageBoxButton.YesNo, MessageBoxImage.Error) == MessageBoxResult.Yes)
            {
                _urlOpenCommand.Execute("https://go.vendor.example/pdfcreator/setup/terminal-server-info");
            }

            return false;
        }
    }
}
