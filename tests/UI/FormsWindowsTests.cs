using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using CloudDriveComm;
using CloudDriveComm.Info;
using CloudDriveComm.Info.Performance;
using CloudDriveUI.DriveDetails;
using CloudDriveUI.UI;
using CoveUtil.OmniStore;
using Xunit;
using LogWindow = CloudDriveUI.UI.Console;

namespace CloudDrive.Tests.UI
{
    using Service = CloudDriveServiceStandIn.Service;

    /// <summary>
    /// The Windows Forms windows: the service log (Console), the technical details (IOThreads) and
    /// the drive details, shown modally under Xvfb over the data arranged on the service stand-in.
    /// </summary>
    [Collection("UI")]
    public class FormsWindowsTests
    {
        [Fact]
        public void TracingSwitchInTheServiceLogTurnsServiceTracingOn()
        {
            SetServiceTracing(false);
            string before = null, after = null;
            try
            {
                Show(new LogWindow(), f =>
                {
                    var log = (LogWindow)f;
                    before = log.TextBoxMain.Text;
                    log.ToolStripButtonTracingEnabled.PerformClick();
                    after = log.TextBoxMain.Text;
                    f.Close();
                });
                Assert.True(Ui.Served.GetFirstObject<Options>().ServiceTracing);
                Assert.NotNull(Ui.Served.GetFirstObject<TraceInfo>());
                Assert.Equal("[tracing disabled]", before);
                Assert.Equal("", after);
            }
            finally
            {
                SetServiceTracing(false);
            }
        }

        [Fact]
        public void ServiceLogShowsTheServicesTraceLinesAsTheyCome()
        {
            var levels = Service.Local.Tracing.GetAreas();
            string before = null, after = null;
            try
            {
                SetServiceTracing(false);
                SetServiceTracing(true);
                Service.Local.Tracing.SetAreas(new[] { new KeyValuePair<string, TracingLevels>("Tasks", TracingLevels.Information) });
                Ui.Connect("Traced before the log opens");
                Show(new LogWindow(), f =>
                {
                    before = ((LogWindow)f).TextBoxMain.Text;
                    Ui.Connect("Traced while the log is open");
                    after = ((LogWindow)f).TextBoxMain.Text;
                    f.Close();
                });
            }
            finally
            {
                Service.Local.Tracing.SetAreas(levels);
                SetServiceTracing(false);
            }
            Assert.Single(Lines(before, "Tasks: Started Connect"));
            Assert.Equal(2, Lines(after, "Tasks: Started Connect").Length);
        }

        [Fact]
        public void TracingLevelChosenInTheServiceLogIsSavedOnTheServiceAndShownFromIt()
        {
            var levels = Service.Local.Tracing.GetAreas();
            string area = null;
            string[] checkedLevels = null;
            try
            {
                Show(new LogWindow(), f =>
                {
                    var menu = ((LogWindow)f).ToolStripDropDownButtonLogDetail;
                    Level(menu, "Tasks", "Verbose").PerformClick();
                    area = Area(menu, "Tasks").Text;
                    checkedLevels = Area(menu, "Tasks").DropDownItems.Cast<ToolStripMenuItem>().Where(l => l.Checked).Select(l => l.Text).Distinct().ToArray();
                    f.Close();
                });
                Assert.Equal(TracingLevels.Verbose, Service.Local.Tracing.GetAreas().Single(a => a.Key == "Tasks").Value);
            }
            finally
            {
                Service.Local.Tracing.SetAreas(levels);
            }
            Assert.Equal("Tasks (V)", area);
            Assert.Equal(new[] { "Verbose" }, checkedLevels);
        }

        [Fact]
        public void TechnicalDetailsShowTheSelectedDrivesRequestsAndThreads()
        {
            Ui.CreateDrive("Details idle");
            var drive = Ui.CreateDrive("Details busy");
            long now = Ui.Served.Timestamp;
            AddToServedDrive("Details idle", new IoThreadPerformanceInfo { Id = 4, IsRead = true, Length = 4096, StartedAtTimestamp = now });
            AddToServedDrive("Details busy",
                new IoRequestInfo { Id = 7, IsRead = true, UnduplicatedChunkNumber = 12, ChunkIoPipelineState = ChunkIoPipelineStates.CloudDownloadWaiting, StartedAtTimestamp = now },
                new IoThreadPerformanceInfo { Id = 3, IoRequestId = 7, IsRead = true, UnduplicatedChunkNumber = 12, Length = 4096, Processed = 1024, StartedAtTimestamp = now });
            Ui.Sync();
            string shownDrive = null;
            string[] threads = null, reads = null;
            Show(new IOThreads(drive.Uid), f =>
            {
                var window = (IOThreads)f;
                shownDrive = window.ToolStripComboBoxCloudDrive.Text;
                threads = ThreadRows(window);
                reads = window.TreeViewIoRequests.Nodes["read"].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
                f.Close();
            });
            Assert.Equal("Details busy", shownDrive);
            Assert.Equal(new[] { "3 Read 12 x0 25 %" }, threads);
            Assert.Equal(new[] { "Chunk: 12 x0, (State: CloudDownloadWaiting)" }, reads);
        }

        [Fact]
        public void EndedThreadsStayListedAWhileAndFailedOnesLonger()
        {
            var drive = Ui.CreateDrive("Details ended");
            long now = Ui.Served.Timestamp, tenSecondsAgo = now - 10 * Ui.Served.TimestampFrequency;
            AddToServedDrive("Details ended",
                new IoThreadPerformanceInfo { Id = 1, IsRead = true, Length = 4096, HasEnded = true, CompletedSuccessfully = true, StartedAtTimestamp = tenSecondsAgo, EndedAtTimestamp = tenSecondsAgo },
                new IoThreadPerformanceInfo { Id = 2, IsRead = true, Length = 4096, HasEnded = true, ErrorMessage = "Timed out", StartedAtTimestamp = tenSecondsAgo, EndedAtTimestamp = tenSecondsAgo },
                new IoThreadPerformanceInfo { Id = 3, IsRead = true, Length = 4096, Processed = 4096, HasEnded = true, CompletedSuccessfully = true, StartedAtTimestamp = now, EndedAtTimestamp = now });
            Ui.Sync();
            string[] threads = null;
            Show(new IOThreads(drive.Uid), f =>
            {
                threads = ThreadRows((IOThreads)f);
                f.Close();
            });
            Assert.Equal(new[] { "3 Read 0 x0 100 %", "2 Read 0 x0 0 %" }, threads);
        }

        [Fact]
        public void DriveGoingOfflineLeavesTheTechnicalDetailsDriveList()
        {
            var drive = Ui.CreateDrive("Details going offline");
            bool listedBefore = false, listedAfter = true;
            Show(new IOThreads(drive.Uid), f =>
            {
                var drives = ((IOThreads)f).ToolStripComboBoxCloudDrive.Items;
                listedBefore = drives.Contains("Details going offline");
                using (Ui.Served.UsingLockContext())
                {
                    var served = Ui.ServedDrive("Details going offline");
                    served.IsOnline = false;
                    Ui.Served.Save(served);
                }
                Ui.Sync();
                listedAfter = !PumpUntil(() => !drives.Contains("Details going offline"));
                f.Close();
            });
            Assert.True(listedBefore);
            Assert.False(listedAfter);
        }

        [Fact]
        public void WritingSwitchInTechnicalDetailsTurnsTheDrivesWritingOff()
        {
            var drive = Ui.CreateDrive("Details writing");
            bool before = false, after = true;
            Show(new IOThreads(drive.Uid), f =>
            {
                var button = ((IOThreads)f).ToolStripButtonWritingEnabled;
                before = button.Checked;
                button.PerformClick();
                after = button.Checked;
                f.Close();
            });
            Assert.True(Ui.Served.GetFirstObject<CloudDriveOptions>(Ui.ServedDrive("Details writing")).IoManagerWriteDisabled);
            Assert.True(before);
            Assert.False(after);
        }

        [Fact]
        public void PauseAndOptimisationSwitchesInTechnicalDetailsReachTheService()
        {
            var drive = Ui.CreateDrive("Details switches");
            try
            {
                Show(new IOThreads(drive.Uid), f =>
                {
                    ((IOThreads)f).AnyErrorToolStripMenuItem.PerformClick();
                    ((IOThreads)f).RAMCacheToolStripMenuItem.PerformClick();
                    f.Close();
                });
                var options = Ui.Served.GetFirstObject<Options>();
                Assert.True(options.StopUploadingOnError);
                Assert.True(options.NoRamCache);
            }
            finally
            {
                ChangeServedOptions(o => { o.StopUploadingOnError = false; o.NoRamCache = false; });
            }
        }

        [Fact]
        public void HttpCodesEditedFromTechnicalDetailsReachTheService()
        {
            var drive = Ui.CreateDrive("Details HTTP codes");
            bool shownChecked = false;
            try
            {
                Show(new IOThreads(drive.Uid),
                    f => Click(f, ((IOThreads)f).HTTPCodeToolStripMenuItem, () => shownChecked = ((IOThreads)f).HTTPCodeToolStripMenuItem.Checked),
                    dialog =>
                    {
                        Ui.Find<TextBox>(dialog, t => true).Text = "503, 429";
                        Ui.Find<Button>(dialog, b => b.Text == "OK").PerformClick();
                    });
                Assert.Equal(new[] { 429, 503 }, Ui.Served.GetFirstObject<Options>().StopUploadingOnHttpErrors);
                Assert.True(shownChecked);
            }
            finally
            {
                ChangeServedOptions(o => o.StopUploadingOnHttpErrors = null);
            }
        }

        [Fact]
        public void DetailsButtonShowsTheSelectedDrivesDetails()
        {
            var drive = Ui.CreateDrive("Details shown", 20UL << 30);
            Dictionary<string, object> shown = null;
            Show(new IOThreads(drive.Uid),
                f => Click(f, ((IOThreads)f).ToolStripButtonDriveDetails),
                details =>
                {
                    var model = ((DriveDetailsForm)details).PropertyGridDrive.SelectedObject;
                    shown = TypeDescriptor.GetProperties(model).Cast<PropertyDescriptor>().ToDictionary(p => p.Name, p => p.GetValue(model));
                    details.Close();
                });
            Assert.Equal("Details shown", shown["Name"]);
            Assert.Equal(20UL << 30, shown["Size"]);
            Assert.Equal(drive.Uid, shown["Uid"]);
            Assert.Equal(1UL << 30, shown["CacheSize"]);
        }

        [Fact]
        public void TechnicalDetailsAndDriveDetailsCloseWhenTheServiceStops()
        {
            var drive = Ui.CreateDrive("Details stopping");
            var technical = new IOThreads(drive.Uid);
            StopServiceWhileShown(technical);
            var details = new DriveDetailsForm(Ui.MirrorDrive("Details stopping"));
            StopServiceWhileShown(details);
            Assert.False(technical.Visible);
            Assert.False(details.Visible);
        }

        /// <summary>
        /// Shows the form modally; each step runs on the modal form in front when it comes up (the
        /// form itself, then the dialog a step opened). A failing step, or 30 s without the form
        /// closing, closes every form and fails the test.
        /// </summary>
        private static void Show(Form form, params Action<Form>[] steps)
        {
            Exception failure = null;
            void Fail(Exception ex)
            {
                failure = failure ?? ex;
                foreach (var open in Application.OpenForms.Cast<Form>().Reverse().ToArray())
                    open.Close();
            }
            ThreadExceptionEventHandler thrown = (s, e) => Fail(e.Exception);
            var watchdog = new System.Windows.Forms.Timer { Interval = 30000 };
            watchdog.Tick += (s, e) => Fail(new TimeoutException("The window did not close."));
            Application.ThreadException += thrown;
            watchdog.Start();
            try
            {
                Ui.Answer(() => form.ShowDialog(), steps.Select(step => (object)(Action<Form>)(f =>
                {
                    try { step(f); }
                    catch (Exception ex) { Fail(ex); }
                })).ToArray());
            }
            finally
            {
                watchdog.Dispose();
                Application.ThreadException -= thrown;
                if (failure != null)
                    ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }

        /// <summary>Clicks the item once the current step has returned (the click opens a modal dialog), then closes the window.</summary>
        private static void Click(Form window, ToolStripItem item, Action afterwards = null)
        {
            window.BeginInvoke(new Action(() =>
            {
                item.PerformClick();
                afterwards?.Invoke();
                window.Close();
            }));
        }

        /// <summary>The service can't be reached while the form is shown; then it can again.</summary>
        private static void StopServiceWhileShown(Form form)
        {
            try
            {
                Show(form, f =>
                {
                    Comm.SwitchToRemoteConnectionType("localhost", 1, null);
                    CloudDriveUI.Main.UpdateStore(false);
                });
                Assert.Equal(Comm.ServiceStates.Stopped, CloudDriveUI.Main.ServiceState);
            }
            finally
            {
                Comm.SwitchToLocalConnectionType();
                Ui.Sync();
            }
        }

        /// <summary>Handles the window messages until the condition holds (true) or 5 s have passed (false).</summary>
        private static bool PumpUntil(Func<bool> condition)
        {
            var until = DateTime.UtcNow.AddSeconds(5);
            while (!condition())
            {
                if (DateTime.UtcNow > until)
                    return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        private static string[] ThreadRows(IOThreads window)
        {
            return window.ListViewThreads.Items.Cast<ListViewItem>()
                .Select(i => string.Join(" ", new[] { 1, 2, 4, 7 }.Select(column => i.SubItems[column].Text)))
                .ToArray();
        }

        private static ToolStripMenuItem Area(ToolStripDropDownButton menu, string name)
        {
            return menu.DropDownItems.Cast<ToolStripMenuItem>().SelectMany(group => group.DropDownItems.Cast<ToolStripMenuItem>()).Single(a => a.Text.StartsWith(name));
        }

        private static ToolStripItem Level(ToolStripDropDownButton menu, string area, string level)
        {
            return Area(menu, area).DropDownItems.Cast<ToolStripItem>().First(l => l.Text == level);
        }

        private static string[] Lines(string text, string containing)
        {
            return text.Split('\n').Where(l => l.Contains(containing)).ToArray();
        }

        private static void AddToServedDrive(string driveName, params IStorable[] records)
        {
            using (Ui.Served.UsingLockContext())
            {
                var drive = Ui.ServedDrive(driveName);
                foreach (var record in records)
                    Ui.Served.Add(record, drive);
            }
        }

        private static void ChangeServedOptions(Action<Options> change)
        {
            using (Ui.Served.UsingLockContext())
            {
                var options = Ui.Served.GetFirstObject<Options>();
                change(options);
                Ui.Served.Save(options);
            }
            Ui.Sync();
        }

        private static void SetServiceTracing(bool on)
        {
            ChangeServedOptions(o => o.ServiceTracing = on);
        }
    }
}
