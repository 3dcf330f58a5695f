/*
 * Remembers each view model's translation callback and replays the current TranslationFactory to
 * all of them whenever it changes.
 */
using System;
using System.Collections.Generic;
using Translatable;

namespace taldario.PDFCreator.Setup.Helper.Translations
{
    public class TranslationUpdater : ITranslationUpdater
    {
        private readonly List<Action<ITranslationFactory>> _setTranslationActions = new List<Action<ITranslationFactory>>();
        /// <summary>
        /// Starts without a catalog, which means English, until SetTranslationFactory is called.
        /// </summary>
        private ITranslationFactory _translationFactory = new TranslationFactory(null);

        public void RegisterAndSetTranslation(Action<ITranslationFactory> setTranslation)
        {
            _setTranslationActions.Add(setTranslation);
            // Called at once so that a view model registered after a language change still gets
            // the current language.
            setTranslation(_translationFactory);
        }

        /// <summary>
        /// Makes the factory current and hands it to every registered action.
        /// </summary>
        public void SetTranslationFactory(ITranslationFactory translationFactory)
        {
            // The factory is stored first so that later registrations receive the new one.
            _translationFactory = translationFactory;
            foreach (var setTranslation in _setTranslationActions)
                setTranslation(translationFactory);
        }
    }
}
