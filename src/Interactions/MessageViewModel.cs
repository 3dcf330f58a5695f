/*
 * Shows a MessageInteraction as an overlay: its text, translated buttons for its options, and the
 * chosen response written back to the interaction.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using taldario.Obsidian;
using taldario.PDFCreator.Setup.GUI.Translations;
using taldario.PDFCreator.Setup.GUI.ViewModels;
using taldario.PDFCreator.Setup.Helper.Translations;

namespace taldario.PDFCreator.Setup.GUI.Interactions
{
    public class MessageViewModel : OverlayViewModelBase<MessageInteraction, MessageTranslation>
    {
        public MessageViewModel(ITranslationUpdater translationUpdater) : base(translationUpdater)
        {
            // The parameter must be a MessageResponse, as paired with each entry of Buttons.
            ButtonCommand = new DelegateCommand(o =>
            {
                // Set before FinishInteraction so the caller sees the answer once the interaction
                // ends.
                Interaction.Response = (MessageResponse)o;
                FinishInteraction();
            });
        }

        /// <summary>
        /// Takes the pressed button's response as parameter.
        /// </summary>
        public ICommand ButtonCommand { get; }

        public override string Title => Translation.Title;

        /// <summary>
        /// Null while no interaction is set.
        /// </summary>
        public string Text => Interaction?.Text;

        /// <summary>
        /// The buttons of the interaction's options, each with its response and label.
        /// </summary>
        public IList<KeyValuePair<MessageResponse, string>> Buttons => GetResponses()
            .Select(r => new KeyValuePair<MessageResponse, string>(r, Translation.GetButtonText(r))).ToList();

        /// <summary>
        /// Any option other than YesNo, and a missing interaction, give a single OK button. The
        /// list is rebuilt, with labels from the current translation, on every read of Buttons.
        /// </summary>
        private IEnumerable<MessageResponse> GetResponses()
        {
            switch (Interaction?.Buttons)
            {
                case MessageOptions.YesNo:
                    return new[] { MessageResponse.Yes, MessageResponse.No };
                default:
                    return new[] { MessageResponse.OK };
            }
        }

        /// <summary>
        /// Text and Buttons derive from Interaction, so both are announced again when it changes.
        /// Title depends only on the translation.
        /// </summary>
        protected override void HandleInteractionObjectChanged()
        {
            RaisePropertyChanged(nameof(Text));
            RaisePropertyChanged(nameof(Buttons));
        }
    }
}
