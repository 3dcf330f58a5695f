namespace taldario.PDFCreator.Setup.GUI.Interactions
{
    public enum MessageOptions
    {
        OK,
        YesNo
    }

    public enum MessageIcon
    {
        Question,
        Warning,
        Error
    }

    /// <summary>
    /// Cancel is the answer of a message that was closed without a button.
    /// </summary>
    public enum MessageResponse
    {
        Cancel,
        OK,
        Yes,
        No
    }
}
