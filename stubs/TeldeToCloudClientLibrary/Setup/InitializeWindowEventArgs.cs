// Stand-in for the maker's cloud client library: the arguments of Main.Setup.UI_InitializeWindow.
using System;
using System.Windows;

namespace TeldeToCloudClientLibrary.Setup
{
    public sealed class InitializeWindowEventArgs : EventArgs
    {
        public InitializeWindowEventArgs(Window initializingWindow)
        {
            InitializingWindow = initializingWindow;
        }

        public Window InitializingWindow { get; }
    }
}
