using System.ComponentModel;
using System.Runtime.CompilerServices;
using taldario.PDFCreator.Setup.Helper.Translations;
using Translatable;

namespace taldario.PDFCreator.Setup.GUI.ViewModels
{
    /// <summary>
    /// Holds the view model's translation and replaces it whenever the language changes.
    /// </summary>
    public abstract class TranslatableViewModelBase<TTranslation> : INotifyPropertyChanged
        where TTranslation : ITranslatable, new()
    {
        private TTranslation _translation;

        protected TranslatableViewModelBase(ITranslationUpdater translationUpdater)
        {
            translationUpdater.RegisterAndSetTranslation(factory =>
            {
                // The first translation is set from the constructor, before the subclass is
                // ready, so only later changes reach OnTranslationChanged.
                var isChange = _translation != null;
                Translation = factory.CreateTranslation<TTranslation>();
                if (isChange)
                    OnTranslationChanged();
            });
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public TTranslation Translation
        {
            get => _translation;
            private set => SetProperty(ref _translation, value);
        }

        protected virtual void OnTranslationChanged()
        {
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            RaisePropertyChanged(propertyName);
        }
    }
}
