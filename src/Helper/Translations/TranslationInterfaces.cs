using System;
using System.Collections.Generic;
using Translatable;

namespace taldario.PDFCreator.Setup.Helper.Translations
{
    /// <summary>
    /// Keeps each registered view model's translation in step with the current language.
    /// </summary>
    public interface ITranslationUpdater
    {
        /// <summary>
        /// Calls setTranslation with the current language's factory now and after every language
        /// change.
        /// </summary>
        void RegisterAndSetTranslation(Action<ITranslationFactory> setTranslation);
    }

    public interface ITranslationHelper
    {
        Language CurrentLanguage { get; }

        IEnumerable<Language> GetAvailableLanguages();

        /// <summary>
        /// Takes a two letter code or a native name. An unknown one selects English.
        /// </summary>
        void SetLanguage(string language);
    }

    public class Language
    {
        public Language(string iso2, string nativeName)
        {
            Iso2 = iso2;
            NativeName = nativeName;
        }

        public string Iso2 { get; }

        public string NativeName { get; }
    }
}
