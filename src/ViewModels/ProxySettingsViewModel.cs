/*
 * Binds the proxy settings form to a ProxySettingsInteraction. Address, Username and Password read
 * and write the interaction directly, so every edit lands on it at once. OK sets Success and then
 * hands the interaction back. Cancel only hands it back, so Success keeps the value it had and
 * edits typed so far stay on the interaction. When SetInteraction attaches a new interaction,
 * HandleInteractionObjectChanged refreshes the three bindings.
 */
using System.Windows.Input;
using taldario.Obsidian;
using taldario.PDFCreator.Setup.GUI.Interactions;
using taldario.PDFCreator.Setup.GUI.Translations;
using taldario.PDFCreator.Setup.Helper.Translations;

namespace taldario.PDFCreator.Setup.GUI.ViewModels
{
    /// <summary>
    /// Edits the proxy settings of a ProxySettingsInteraction. Only OK marks it as successful.
    /// </summary>
    public class ProxySettingsViewModel : OverlayViewModelBase<ProxySettingsInteraction, ProxySettingsTranslation>
    {
        public ProxySettingsViewModel(ITranslationUpdater translationUpdater) : base(translationUpdater)
        {
            OkCommand = new DelegateCommand(o =>
            {
                // Success must be set before FinishInteraction, because the raiser may read it as
                // soon as the interaction is handed back.
                Interaction.Success = true;
                FinishInteraction();
            });
            CancelCommand = new DelegateCommand(o => FinishInteraction());
        }

        public ICommand OkCommand { get; }

        public DelegateCommand CancelCommand { get; }

        public override string Title => Translation.Title;

        public string Address
        {
            // The getters allow a null Interaction, so bindings read null before SetInteraction
            // has run. The setters need an interaction to be set.
            get => Interaction?.Address;
            set => Interaction.Address = value;
        }

        public string Username
        {
            get => Interaction?.Username;
            set => Interaction.Username = value;
        }

        public string Password
        {
            get => Interaction?.Password;
            set => Interaction.Password = value;
        }

        protected override void HandleInteractionObjectChanged()
        {
            RaisePropertyChanged(nameof(Address));
            RaisePropertyChanged(nameof(Username));
            RaisePropertyChanged(nameof(Password));
        }
    }
}
