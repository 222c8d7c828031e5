// Stand-in for Ookii.Dialogs (not served): the folder browser, handed on to the Windows Forms
// FolderBrowserDialog.
using System;
using System.Windows.Forms;

namespace Ookii.Dialogs
{
    public sealed class VistaFolderBrowserDialog
    {
        private readonly FolderBrowserDialog _Dialog = new FolderBrowserDialog();

        public Environment.SpecialFolder RootFolder
        {
            get { return _Dialog.RootFolder; }
            set { _Dialog.RootFolder = value; }
        }

        public string SelectedPath
        {
            get { return _Dialog.SelectedPath; }
        }

        public DialogResult ShowDialog()
        {
            return _Dialog.ShowDialog();
        }
    }
}
