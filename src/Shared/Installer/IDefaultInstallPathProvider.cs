/*
 * Gives the default install directory that UserInputHelper receives in Program.
 */
namespace taldario.PDFCreator.Setup.Shared.Installer
{
    public interface IDefaultInstallPathProvider
    {
        string GetPath();
    }
}
