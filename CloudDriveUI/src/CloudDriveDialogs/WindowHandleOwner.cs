using System;
using System.Windows.Forms;

namespace CloudDriveDialogs
{
    /// <summary>
    /// Lets a Windows Forms dialog be owned by a window known only by its handle.
    /// </summary>
    sealed class WindowHandleOwner : IWin32Window
    {
        private readonly IntPtr _Handle;

        public WindowHandleOwner(IntPtr handle)
        {
            _Handle = handle;
        }

        public IntPtr Handle
        {
            get { return _Handle; }
        }
    }
}
