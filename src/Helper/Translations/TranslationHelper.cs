/*
 * Collects the selectable languages: English plus one per catalog file. On a language change it
 * hands a matching TranslationFactory to the TranslationUpdater, which passes it to every
 * registered view model.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Translatable;

namespace taldario.PDFCreator.Setup.Helper.Translations
{
    /// <summary>
    /// English is the translation classes' own text. Every other language is a catalog file
    /// &lt;iso2&gt;.po in the languages folder.
    /// </summary>
    public class TranslationHelper : ITranslationHelper
    {
        private readonly TranslationUpdater _translationUpdater;
        private readonly string _languagesFolder;
        /// <summary>
        /// English is always the first entry, followed by the catalogs in ordinal file name order.
        /// </summary>
        private readonly List<Language> _languages = new List<Language>();
        private readonly Language _english = new Language("en", "English");

        public TranslationHelper(TranslationUpdater translationUpdater, string languagesFolder)
        {
            _translationUpdater = translationUpdater;
            _languagesFolder = languagesFolder;

            _languages.Add(_english);
            if (Directory.Exists(languagesFolder))
            {
                foreach (var file in Directory.GetFiles(languagesFolder, "*.po").OrderBy(f => f, StringComparer.Ordinal))
                {
                    var iso2 = Path.GetFileNameWithoutExtension(file);
                    // The file name must be a culture name that CultureInfo accepts. For example,
                    // "de.po" is listed as "de" with the native name "Deutsch".
                    _languages.Add(new Language(iso2, new CultureInfo(iso2).NativeName));
                }
            }

            CurrentLanguage = _english;
        }

        public Language CurrentLanguage { get; private set; }

        public IEnumerable<Language> GetAvailableLanguages()
        {
            return _languages;
        }

        public void SetLanguage(string language)
        {
            // Matches the Iso2 code or the native name, ignoring case, so "DE" and "deutsch" both
            // pick de. The first match wins, so the built-in English comes before any en.po. A
            // null or unknown name selects English.
            CurrentLanguage = _languages.FirstOrDefault(l =>
                    string.Equals(l.Iso2, language, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(l.NativeName, language, StringComparison.OrdinalIgnoreCase))
                ?? _english;

            // A null catalog means the classes' own English text, the same as the updater's
            // starting factory.
            var catalogFile = CurrentLanguage == _english ? null : Path.Combine(_languagesFolder, CurrentLanguage.Iso2 + ".po");
            _translationUpdater.SetTranslationFactory(new TranslationFactory(catalogFile));
        }
    }
}
