// Stand-in for the maker's Cove.GUI library: picks an existing file with the Windows Forms open
// file dialog.
using System.Windows.Forms;

namespace Cove.GUI
{
    public sealed class FileDialogHelper
    {
        private readonly OpenFileDialog _Dialog = new OpenFileDialog { CheckFileExists = true };

        public string Title
        {
            get { return _Dialog.Title; }
            set { _Dialog.Title = value; }
        }

        /// <summary>
        /// Filter in the Windows Forms form: "Name (*.a)|*.a|Other (*.b)|*.b".
        /// </summary>
        public void SetFilter(string filter)
        {
            _Dialog.Filter = filter;
        }

        public DialogResult ShowDialog()
        {
            return _Dialog.ShowDialog();
        }

        public string GetFileName()
        {
            return _Dialog.FileName;
        }
    }
}
