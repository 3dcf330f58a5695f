/*
 * Declares a single call, InvokePickUser, whose outcome comes back as a PickerResult.
 */
namespace taldario.PDFCreator.Setup.GUI.ViewModels
{
    public interface IDirectoryObjectPicker
    {
        PickerResult InvokePickUser();
    }
}
