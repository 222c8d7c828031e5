/*
 * Offers an always-enabled action that opens the update window modally, owned by the main window
 * when one exists.
 */
using TeldeToCloudClientLibrary.UI;
using System.Windows;

namespace CloudDriveUI.DataInfo.UserFeedback.Actions {
    internal sealed class UpdateAction : ActionBase {
        public override bool IsEnabled {
            get { return true; }
        }

        public override string ActionName {
            get { return "Update..."; }
        }

        public override void PerformAction() {
            var updateWindow = new Update();
            if (UI.MainWindow.Instance != null) {
                updateWindow.Owner = UI.MainWindow.Instance;
            }
            // Blocks until the window closes, and its result is not used.
            updateWindow.ShowDialog();
        }
    }
}
