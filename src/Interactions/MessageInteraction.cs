/*
 * Carries a message box request through the interaction system. The caller sets the text, buttons
 * and icon, and the handler writes the user's choice into Response.
 */
using taldario.Obsidian.Interaction;

namespace taldario.PDFCreator.Setup.GUI.Interactions
{
    public class MessageInteraction : IInteraction
    {
        public MessageInteraction(string text, MessageOptions buttons, MessageIcon icon)
        {
            Text = text;
            Buttons = buttons;
            Icon = icon;
        }

        public string Text { get; set; }

        public MessageOptions Buttons { get; set; }

        public MessageIcon Icon { get; set; }

        public MessageResponse Response { get; set; }
    }
}
