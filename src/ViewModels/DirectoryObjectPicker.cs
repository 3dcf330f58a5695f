/*
 * Opens the directory object picker dialog for choosing a single user and reports the outcome as a
 * PickerResult that holds a success flag and the chosen user's UPN.
 */
using System.Windows.Forms;
using Tulpep.ActiveDirectoryObjectPicker;

namespace taldario.PDFCreator.Setup.GUI.ViewModels
{
    public class DirectoryObjectPicker : IDirectoryObjectPicker
    {
        public PickerResult InvokePickUser()
        {
            try
            {
                var dialog = new DirectoryObjectPickerDialog
                {
                    AllowedObjectTypes = ObjectTypes.Users,
                    DefaultObjectTypes = ObjectTypes.Users,
                    AllowedLocations = Locations.All,
                    DefaultLocations = Locations.JoinedDomain,
                    MultiSelect = false,
                    ShowAdvancedView = false
                };

                var result = dialog.ShowDialog();
                // Both OK and Yes count as acceptance. Any other result, or any exception from the
                // dialog, falls through to a failed result with an empty name.
                if (result == DialogResult.OK || result == DialogResult.Yes)
                    return new PickerResult(true, dialog.SelectedObject.Upn);
            }
            catch
            {
                // ignored
            }

            return new PickerResult(false, "");
        }
    }

    public class PickerResult
    {
        public PickerResult(bool success, string name)
        {
            Success = success;
            Name = name;
        }

        public bool Success { get; }
        public string Name { get; }
    }
}
