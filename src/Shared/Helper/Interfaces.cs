namespace taldario.PDFCreator.Setup.Shared.Helper
{
    /// <summary>
    /// An older PDFCreator installed by the Inno Setup based setup.
    /// </summary>
    public interface IInnoSetupHelper
    {
        bool IsPdfcreatorInnoSetupInstalled();
    }

    public interface ITerminalServerDetection
    {
        bool IsTerminalServer();
    }

    public enum PdfArchitectSecondChance
    {
        NotShown,
        Accept,
        Decline
    }
}
