// Stand-in for Tulpep.ActiveDirectoryObjectPicker (the Windows object picker dialog): a plain WinForms
// dialog that asks for one user name and returns it as the selected object's Upn.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Tulpep.ActiveDirectoryObjectPicker
{
    [Flags]
    public enum ObjectTypes
    {
        Users = 1
    }

    [Flags]
    public enum Locations
    {
        LocalComputer = 1,
        JoinedDomain = 2,
        All = LocalComputer | JoinedDomain
    }

    public class DirectoryObject
    {
        public DirectoryObject(string upn)
        {
            Upn = upn;
        }

        public string Upn { get; }
    }

    /// <summary>
    /// The type and location settings are kept but not used: the stand-in only asks for a name.
    /// </summary>
    public class DirectoryObjectPickerDialog
    {
        public ObjectTypes AllowedObjectTypes { get; set; }
        public ObjectTypes DefaultObjectTypes { get; set; }
        public Locations AllowedLocations { get; set; }
        public Locations DefaultLocations { get; set; }
        public bool MultiSelect { get; set; }
        public bool ShowAdvancedView { get; set; }
        public DirectoryObject SelectedObject { get; private set; }

        public DialogResult ShowDialog()
        {
            using (var form = new Form { Text = "Select User", FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, StartPosition = FormStartPosition.CenterScreen, ClientSize = new Size(300, 95) })
            {
                var textBox = new TextBox { Location = new Point(10, 30), Width = 280 };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(134, 62) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(215, 62) };
                form.Controls.AddRange(new Control[] { new Label { Text = "User name (e.g. user@domain):", Location = new Point(10, 10), AutoSize = true }, textBox, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;

                if (form.ShowDialog() != DialogResult.OK || textBox.Text.Trim().Length == 0)
                    return DialogResult.Cancel;

                SelectedObject = new DirectoryObject(textBox.Text.Trim());
                return DialogResult.OK;
            }
        }
    }
}
