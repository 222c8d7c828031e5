/*
 * Shows a trace log window that mirrors the trace lines held in a shared store item, and lets the
 * user switch service tracing on or off and pick trace levels per area. The constructor subscribes
 * to that store item through the TraceItem property. Load and every later change of the item first
 * merge the store's lines into a rolling buffer of at most 250 lines, then redraw the text box
 * from that buffer. The tracing-levels menu is rebuilt from scratch after each level click.
 * ShowWindow reuses one modeless window while a WPF main window exists, and clears that reference
 * when the window closes.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace CloudDriveUI.UI
{
    internal sealed partial class Console
    {
        /// <summary>
        /// Cap on buffered lines. LoadLines drops the oldest lines beyond it: for example, 240 held
        /// plus 30 new makes 270, so the first 20 are removed.
        /// </summary>
        private static readonly int MaxLinesToShow = 250;

        #region Instance Fields

        private DataInfo.OptionsDataInfo Settings = new DataInfo.OptionsDataInfo();
        /// <summary>
        /// Kept in append order. LoadLines treats the last element's Id as the high-water mark for
        /// deciding which store lines are new, so it relies on Ids increasing.
        /// </summary>
        private List<CloudDriveComm.Info.TraceInfo.TraceLine> Lines = new List<CloudDriveComm.Info.TraceInfo.TraceLine>();

        #endregion

        #region Constructor

        public Console()
        {
            this.Load += Console_Load;
            this.Shown += Me_Shown;
            this.FormClosing += Console_FormClosing;

            InitializeComponent();

            // Assigning through the TraceItem property subscribes TraceItem_Changed. The item
            // exists before Load runs, so Console_Load can read the lines it already holds.
            this.TraceItem = new CoveUtil.OmniStore.Accessors.SingleItem<CloudDriveComm.Info.TraceInfo>(Main.Store, false);

            // Each form needs to call this to register itself.
            Binding.WindowStateManager.Register(this, null, null);

            this.ToolStripButtonTracingEnabled.ToolTipText = CloudDriveUI.My.Resources.ResourceUI.Main_EnableServiceTracingToolTip;
            this.ToolStripDropDownButtonLogDetail.ToolTipText = CloudDriveUI.My.Resources.ResourceUI.Main_TracingToolTip;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// The menu is built first, which also syncs the tracing button from Settings. The buffer
        /// is then filled before the text is rendered, because LoadConsoleText reads only the
        /// buffer.
        /// </summary>
        private void Console_Load(object sender, EventArgs e)
        {
            this.LoadDropDownButtonLogDetail();

            this.LoadLines();
            this.LoadConsoleText();
        }

        private void Me_Shown(object sender, EventArgs e)
        {
            // Scroll to the end
            this.TextBoxMain.SelectionStart = this.TextBoxMain.Text.Length;
            this.TextBoxMain.ScrollToCaret();
        }

        /// <summary>
        /// Groups the areas by the upper-cased first letter of their name into one submenu per
        /// letter, sorted by letter. Within each letter the areas are sorted by name, and each area
        /// gets one item per log level. An area with an empty name makes First() throw, which the
        /// catch reports in a message box.
        /// </summary>
        private void LoadDropDownButtonLogDetail()
        {
            try
            {
                DataInfo.TracingAreas TracingAreas = new DataInfo.TracingAreas();
                this.ToolStripDropDownButtonLogDetail.DropDownItems.Clear();

                var Items = from LogArea in TracingAreas.Areas
                            group LogArea by char.ToUpperInvariant(LogArea.Name.First()) into LogAreaGroup
                            orderby LogAreaGroup.Key
                            select LogAreaGroup;

                foreach (var Item in Items)
                {
                    var ToolStripMenuItemTree = new ToolStripMenuItem(Item.Key.ToString());
                    foreach (var LogArea in Item.OrderBy(Area => Area.Name))
                    {
                        var ToolStripMenuItemLogArea = new ToolStripMenuItem(LogArea.Name);
                        foreach (var LogLevel in LogArea.LogLevels)
                        {
                            var ToolStripMenuItemLogLevel = (ToolStripMenuItem)ToolStripMenuItemLogArea.DropDownItems.Add(LogLevel.Level.ToString());
                            if (LogLevel.IsChecked)
                            {
                                ToolStripMenuItemLogLevel.Checked = true;
                            }
                            // The Tag carries the level object itself, so the click handler can
                            // flip its flag without looking it up again.
                            ToolStripMenuItemLogLevel.Tag = LogLevel;
                            ToolStripMenuItemLogLevel.Click += ToolStripMenuItemLogLevel_Click;
                            ToolStripMenuItemLogArea.DropDownItems.Add(ToolStripMenuItemLogLevel);
                        }
                        ToolStripMenuItemTree.DropDownItems.Add(ToolStripMenuItemLogArea);
                    }
                    this.ToolStripDropDownButtonLogDetail.DropDownItems.Add(ToolStripMenuItemTree);
                }
            }
            catch (Exception ex)
            {
                Interaction.MsgBox(ex.Message, MsgBoxStyle.Exclamation, "Error loading tracing levels. " + ex.Message);
            }

            // This runs even after an error. Setting Checked raises CheckedChanged, but that
            // handler writes Settings only when the value differs, so this sync does not write the
            // same value back.
            this.ToolStripButtonTracingEnabled.Checked = this.Settings.EnableServiceTracing;
        }

        /// <summary>
        /// Flips IsChecked on the level object held in the clicked item's Tag. It then rebuilds the
        /// whole menu from a new TracingAreas, so the check marks show the state read back.
        /// </summary>
        private void ToolStripMenuItemLogLevel_Click(object sender, EventArgs e)
        {
            DataInfo.TracingAreaLevel TracingAreaLevel = (DataInfo.TracingAreaLevel)((ToolStripMenuItem)sender).Tag;
            TracingAreaLevel.IsChecked = !TracingAreaLevel.IsChecked;

            this.LoadDropDownButtonLogDetail();
        }

        private void Console_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Clearing the item through the property unsubscribes TraceItem_Changed, so store
            // changes no longer reach the closing form.
            this.TraceItem = null;
        }

        private void TraceItem_Changed(CoveUtil.OmniStore.Accessors.SingleItem<CloudDriveComm.Info.TraceInfo> sender, CoveUtil.OmniStore.Accessors.ChangedEventArgs e)
        {
            this.LoadLines();
            this.LoadConsoleText();
        }

        private void LoadLines()
        {
            if (this.TraceItem != null && this.TraceItem.Item != null)
            {
                IEnumerable<CloudDriveComm.Info.TraceInfo.TraceLine> NewLines;

                if (this.Lines.Any())
                {
                    NewLines = this.TraceItem.Item.Lines.Where(Line => Line != null && Line.Id > this.Lines.Last().Id);
                }
                else
                {
                    NewLines = this.TraceItem.Item.Lines.Where(Line => Line != null);
                }

                this.Lines.AddRange(NewLines);

                if (this.Lines.Count > Console.MaxLinesToShow)
                {
                    this.Lines.RemoveRange(0, this.Lines.Count - Console.MaxLinesToShow);
                }
            }
            else
            {
                this.Lines.Clear();
            }
        }

        /// <summary>
        /// Renders one line per buffered entry as elapsed time plus text. Timestamp divided by
        /// TimestampFrequency gives seconds: for example, 45,000,000 over 10,000,000 gives 4.5 s,
        /// shown as "0:00:04.5". With no item, a placeholder is shown instead.
        /// </summary>
        private void LoadConsoleText()
        {
            if (this.TraceItem != null && this.TraceItem.Item != null)
            {
                this.TextBoxMain.Text = string.Join("\r\n", this.Lines.Select(Line =>
                {
                    TimeSpan T = TimeSpan.FromSeconds((double)Line.Timestamp / (double)Main.Store.TimestampFrequency);
                    string Text;
                    if (Line.Text.StartsWith("CloudDrive.Service.exe "))
                    {
                        // 23 is the length of the "CloudDrive.Service.exe " prefix, trailing space
                        // included, so only the message text remains.
                        Text = Line.Text.Substring(23);
                    }
                    else
                    {
                        Text = Line.Text;
                    }
                    return string.Format("{0}: {1}", T.ToString("h\\:mm\\:ss\\.f"), Text);
                }));
            }
            else
            {
                this.TextBoxMain.Text = "[tracing disabled]";
            }

            if (this.ToolStripButtonAutoScroll.Checked)
            {
                // Scroll to the end
                this.TextBoxMain.SelectionStart = this.TextBoxMain.Text.Length;
                this.TextBoxMain.ScrollToCaret();
            }
        }

        #endregion

        #region Utility Methods

        /// <summary>
        /// When a WPF main window exists, its HWND is wrapped in a NativeWindow so it can act as
        /// the WinForms owner. The console is then shown modeless and stored, and later calls just
        /// activate it. Without a WPF main window, each call opens a new modal dialog that is never
        /// stored.
        /// </summary>
        public static void ShowWindow()
        {
            if (_ConsoleWindow == null)
            {
                if (MainWindow.Instance != null)
                {
                    // When WPF is involved, we need a form handle.
                    NativeWindow NativeWindow = new NativeWindow();
                    NativeWindow.AssignHandle(new System.Windows.Interop.WindowInteropHelper((System.Windows.Window)MainWindow.Instance).Handle);

                    _ConsoleWindow = new Console();
                    _ConsoleWindow.Show(NativeWindow);
                }
                else
                {
                    // No WPF, no problem.
                    var ConsoleWindow = new Console();
                    ConsoleWindow.ShowDialog();
                }
            }
            else
            {
                _ConsoleWindow.Activate();
            }
        }

        /// <summary>
        /// The setter moves the Closed subscription to the new window, so ConsoleWindow_Closed
        /// resets the field and the next ShowWindow creates a fresh window.
        /// </summary>
        private static Console _ConsoleWindow
        {
            get
            {
                return __ConsoleWindow;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = ConsoleWindow_Closed;
                if (__ConsoleWindow != null)
                {
                    __ConsoleWindow.Closed -= handler;
                }

                __ConsoleWindow = value;
                if (__ConsoleWindow != null)
                {
                    __ConsoleWindow.Closed += handler;
                }
            }
        }
        private static Console __ConsoleWindow;

        private static void ConsoleWindow_Closed(object sender, EventArgs e)
        {
            _ConsoleWindow = null;
        }

        #endregion

        /// <summary>
        /// Writes only when the value really changed, so syncing the button from Settings does not
        /// trigger a redundant write.
        /// </summary>
        private void ToolStripButtonTracingEnabled_CheckedChanged(object sender, EventArgs e)
        {
            // Check / update the settings Enable service tracing
            if (this.Settings.EnableServiceTracing != this.ToolStripButtonTracingEnabled.Checked)
            {
                this.Settings.EnableServiceTracing = this.ToolStripButtonTracingEnabled.Checked;
            }
        }
    }
}
