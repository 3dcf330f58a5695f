using System;
using taldario.Obsidian.Interaction;
using taldario.PDFCreator.Setup.Helper.Translations;
using Translatable;

namespace taldario.PDFCreator.Setup.GUI.ViewModels
{
    /// <summary>
    /// Shows one raised interaction at a time. SetInteraction is the handler that the interaction
    /// request calls; FinishInteraction hands the interaction back to the one who raised it.
    /// </summary>
    public abstract class OverlayViewModelBase<TInteraction, TTranslation> : TranslatableViewModelBase<TTranslation>
        where TInteraction : IInteraction
        where TTranslation : ITranslatable, new()
    {
        private Action _finishInteraction;

        protected OverlayViewModelBase(ITranslationUpdater translationUpdater) : base(translationUpdater)
        {
        }

        public TInteraction Interaction { get; private set; }

        public abstract string Title { get; }

        public void SetInteraction(TInteraction interaction, Action finishInteraction)
        {
            Interaction = interaction;
            _finishInteraction = finishInteraction;
            HandleInteractionObjectChanged();
            RaisePropertyChanged(nameof(Interaction));
            RaisePropertyChanged(nameof(Title));
        }

        protected virtual void HandleInteractionObjectChanged()
        {
        }

        protected void FinishInteraction()
        {
            _finishInteraction?.Invoke();
        }
    }
}
