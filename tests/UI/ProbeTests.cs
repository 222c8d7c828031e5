using CloudDriveUI.DataInfo;
using Xunit;

namespace CloudDrive.Tests.UI
{
    [Collection("UI")]
    public class ProbeTests
    {
        [Fact]
        public void DetachGoesThroughTheDialog()
        {
            var drive = Ui.CreateDrive("Probe");
            Assert.NotNull(drive);
            var info = new CloudDriveDataInfo(drive);
            Ui.Answer(() => info.ReportStatistics(), "Detach");
            Ui.Sync();
            Assert.Null(Ui.ServedDrive("Probe"));
            Assert.Null(Ui.MirrorDrive("Probe"));
        }
    }
}
