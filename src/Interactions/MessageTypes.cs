namespace taldario.PDFCreator.Setup.GUI.Interactions
{
    public enum MessageOptions
    {
        OK,
        OKCancel,
        YesNo,
        YesNoCancel
    }

    public enum MessageIcon
    {
        Info,
        Question,
        Warning,
        Error
    }

    /// <summary>
    /// Cancel is also the answer of a message that was closed without a button.
    /// </summary>
    public enum MessageResponse
    {
        Cancel,
        OK,
        Yes,
        No
    }
}
