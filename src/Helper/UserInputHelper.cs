/*
 * Builds the first UserInput from the system language, the default install path and the edition's
 * offers. Later it trims a UserInput down to what the edition offers.
 */
using System.Globalization;
using System.Linq;
using taldario.PDFCreator.Setup.GUI.Workflow;
using taldario.PDFCreator.Setup.Helper.Translations;
using taldario.PDFCreator.Setup.Shared.Installer;

namespace taldario.PDFCreator.Setup.GUI.Helper
{
    public class UserInputHelper : IUserInputHelper
    {
        private readonly IEditionProperties _editionProperties;
        private readonly ITranslationHelper _translationHelper;
        private readonly IDefaultInstallPathProvider _defaultInstallPathProvider;

        public UserInputHelper(IEditionProperties editionProperties, ITranslationHelper translationHelper,
            IDefaultInstallPathProvider defaultInstallPathProvider)
        {
            _editionProperties = editionProperties;
            _translationHelper = translationHelper;
            _defaultInstallPathProvider = defaultInstallPathProvider;
        }

        /// <summary>
        /// The system's language where a catalog has it, else English. Every component that the
        /// edition offers starts selected.
        /// </summary>
        public UserInput GenerateDefaultUserInput()
        {
            // For example, a de-AT system gives "de".
            var systemLanguage = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            // A case-sensitive match against the catalog codes. English is always listed, so an
            // "en" system keeps "en".
            var hasCatalog = _translationHelper.GetAvailableLanguages().Any(l => l.Iso2 == systemLanguage);

            // Without a catalog for the system language, such as no de.po for "de", the language
            // falls back to "en". Each optional component starts selected exactly when the edition
            // offers it.
            return new UserInput
            {
                LanguageIso2LetterCode = hasCatalog ? systemLanguage : "en",
                InstallDirectory = _defaultInstallPathProvider.GetPath(),
                DesktopShortcutIsSelected = true,
                PdfArchitectIsSelected = _editionProperties.OfferPdfArchitect,
                HotFolderIsSelected = _editionProperties.OfferHotFolder,
                Images2PdfIsSelected = _editionProperties.OfferImages2Pdf
            };
        }

        /// <summary>
        /// Language, install directory and desktop shortcut are left as they are.
        /// </summary>
        public void ApplyRestrictions(UserInput userInput)
        {
            // The &= can only clear a choice. A selected PDF Architect on an edition that does not
            // offer it becomes false, while an unselected one stays false even where it is
            // offered.
            userInput.PdfArchitectIsSelected &= _editionProperties.OfferPdfArchitect;
            userInput.HotFolderIsSelected &= _editionProperties.OfferHotFolder;
            userInput.Images2PdfIsSelected &= _editionProperties.OfferImages2Pdf;
        }
    }
}
