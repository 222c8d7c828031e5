/*
 * Runs a technical-details window for one online cloud drive. Each tick of TimerUpdate, unless
 * Pause is checked, it rebuilds an I/O request tree and a provider I/O thread list from
 * Main.Store. Both views are read under the store's lock and filtered by the Read, Write, Prefetch
 * and Closed buttons. They stay linked by the selected request's Id: picking a request paints it,
 * and every thread whose IoRequestId matches it, yellow. The drive combo box mirrors mCloudDrives
 * index for index. Toggles save the drive's write setting through the service or write into an
 * OptionsDataInfo, and ShowWindow reuses one modeless instance while it is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;
using System.Windows.Interop;
using CoveUtil;
using CoveUtil.OmniStore;
using CloudDriveComm;
using CoveUtil.OmniStore.Accessors;
using CloudDriveComm.Info;
using CloudDriveComm.Info.Performance;
using CoveUtil.Actions;
using CloudDriveUI.My.Resources;
using CloudDriveUI.DataInfo;

namespace CloudDriveUI.UI
{
	public sealed partial class IOThreads : Form
	{
		/// <summary>
		/// How long a successfully ended thread stays in the list after it ends, while Closed is
		/// checked.
		/// </summary>
		private static readonly TimeSpan CompletedThreadDisplayTime = TimeSpan.FromSeconds(4d);
		/// <summary>
		/// How long a closed request that was helped by the cache or short-circuited stays in the
		/// tree after closing. Other closed requests are never shown.
		/// </summary>
		private static readonly TimeSpan ClosedIoRequestDisplayTime = TimeSpan.FromSeconds(4d);
		/// <summary>
		/// Failed threads stay listed longer than successful ones, so their red row and error
		/// message can still be read.
		/// </summary>
		private static readonly TimeSpan FailedThreadDisplayTime = TimeSpan.FromSeconds(15d);

		/// <summary>
		/// Backing field for SelectedCloudDrive. Only that property's setter should assign it, so
		/// the Changed subscription follows the drive.
		/// </summary>
		private CloudDriveInfo mSelectedCloudDrive;
		/// <summary>
		/// Online drives sorted by name. Position i here is item i of the drive combo box, because
		/// the names are built from mCloudDriveDataInfos in the same order. The selection handler
		/// and SelectCloudDrive both rely on this.
		/// </summary>
		private CloudDriveInfo[] mCloudDrives;
		/// <summary>
		/// Wrappers created for mCloudDrives on every refresh. Their ToString supplies the combo
		/// box text, and their PropertyChanged triggers a later refresh.
		/// </summary>
		private CloudDriveDataInfo[] mCloudDriveDataInfos;
		/// <summary>
		/// Backing field for StoreCloudDrives. It is set to null on closing, and
		/// UpdateCloudDrivesNow treats null as "window gone".
		/// </summary>
		private MultipleItemsEach<CloudDriveInfo> mStoreCloudDrives;
		/// <summary>
		/// Drive Uid requested by the caller. It is kept until that drive shows up in mCloudDrives,
		/// then reset to the default Guid, so it is applied only once.
		/// </summary>
		private Guid mSelectedCloudDriveUid;
		/// <summary>
		/// Target of all the Debug menu toggles. UpdateSelectedDriveInfo reads it back to set their
		/// check marks.
		/// </summary>
		private OptionsDataInfo mOptions;
		/// <summary>
		/// Stays false until Load ends. During that time the CheckedChanged handlers ignore check
		/// marks set from mOptions, so loading writes nothing back.
		/// </summary>
		private bool mIsLoaded;
		/// <summary>
		/// Batches store-change and title-change notifications into later UpdateCloudDrivesNow
		/// calls through CallSoon, so a burst of changes doesn't rebuild the combo box each time.
		/// </summary>
		private DelayedAction mStoreSaveDelayedAction;
		/// <summary>
		/// The single modeless window opened by ShowWindow, or null. Only the _IoThreadsWindow
		/// setter should assign it.
		/// </summary>
		private static IOThreads mIoThreadsWindow;

		/// <summary>
		/// Whichever drive is selected receives a Changed handler. Replacing it detaches the old
		/// handler first, and setting null, as Closing does, leaves no handler attached.
		/// </summary>
		private CloudDriveInfo SelectedCloudDrive
		{
			get { return mSelectedCloudDrive; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (mSelectedCloudDrive != null)
				{
					mSelectedCloudDrive.Changed -= SelectedCloudDrive_Changed;
				}
				mSelectedCloudDrive = value;
				if (mSelectedCloudDrive != null)
				{
					mSelectedCloudDrive.Changed += SelectedCloudDrive_Changed;
				}
			}
		}

		/// <summary>
		/// The request the user clicked. It outlives each tree rebuild and is matched to new nodes
		/// by Id. It is cleared when a rebuild no longer contains it.
		/// </summary>
		private IoRequestInfo SelectedIoRequest { get; set; }

		/// <summary>
		/// The tree node that currently shows SelectedIoRequest. It is reset to null before every
		/// rebuild and set again by AddIoRequests if the request is still listed.
		/// </summary>
		private TreeNode SelectedIoRequestNode { get; set; }

		/// <summary>
		/// Swapping the accessor moves the Changed subscription, so assigning null on closing stops
		/// further drive-list refreshes.
		/// </summary>
		private MultipleItemsEach<CloudDriveInfo> StoreCloudDrives
		{
			get { return mStoreCloudDrives; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (mStoreCloudDrives != null)
				{
					mStoreCloudDrives.Changed -= StoreCloudDrives_Changed;
				}
				mStoreCloudDrives = value;
				if (mStoreCloudDrives != null)
				{
					mStoreCloudDrives.Changed += StoreCloudDrives_Changed;
				}
			}
		}

		/// <summary>
		/// The accessor and DelayedAction are created before InitializeComponent. The requested
		/// drive Uid is only stored here; UpdateCloudDrivesNow selects it once the combo box is
		/// filled during Load.
		/// </summary>
		public IOThreads(Guid SelectedCloudDriveUid = default(Guid))
		{
			base.Load += IOThreads_Load;
			base.Closing += IOThreads_Closing;
			StoreCloudDrives = new MultipleItemsEach<CloudDriveInfo>(Main.Store, false, true);
			this.mOptions = new OptionsDataInfo();
			this.mIsLoaded = false;
			this.mStoreSaveDelayedAction = new DelayedAction(250, 1000);

			// This call is required by the Windows Form Designer.
			InitializeComponent();

			// Save and load the window state
			global::Binding.WindowStateManager.Register(this);

			// The default Guid means no drive was requested, and the first drive in the list will
			// be selected.
			this.mSelectedCloudDriveUid = SelectedCloudDriveUid;

			// Setup tooltips
			AnyErrorToolStripMenuItem.ToolTipText = ResourceUI.Main_StopUploadingOnErrorToolTip;
			// These three pause-writing items share one tooltip resource.
			SecurityErrorToolStripMenuItem.ToolTipText = ResourceUI.Main_StopUploadingOnErrorToolTip;
			HTTPCodeToolStripMenuItem.ToolTipText = ResourceUI.Main_StopUploadingOnErrorToolTip;
		}

		/// <summary>
		/// Fills the drive list right away rather than deferred, so a drive is selected before the
		/// first refresh. It then arranges the toolbars, installs the sorters, fills both views and
		/// listens for service state changes. mIsLoaded is set last, so menu check marks set while
		/// loading are not written back.
		/// </summary>
		private void IOThreads_Load(object sender, EventArgs e)
		{
			UpdateCloudDrives(true);

			// The Debug toolbar, which holds the pause-writing, optimization and simulation menus,
			// starts hidden.
			ToolStripDebug.Visible = false;
			// Packs the toolbars left to right on the top row: Show, then Service log, then Debug.
			// The Drive toolbar starts at the left of its own row below.
			ToolStripShow.Left = 0;
			ToolStripServiceLog.Left = ToolStripShow.Right;
			ToolStripDebug.Left = ToolStripServiceLog.Right;
			ToolStripDrive.Left = 0;

			// Setup sorting
			TreeViewIoRequests.TreeViewNodeSorter = new TreeNodeComparer();
			ListViewThreads.ListViewItemSorter = new ThreadItemComparer();

			// A first refresh here shows data at once instead of after the first timer tick.
			UpdateIoRequests();

			UpdateThreads();

			UpdateSelectedDriveInfo();

			// Any service state other than Ready closes the window, which runs IOThreads_Closing.
			Main.ServiceStateChangedWeak += Main_ServiceStateChangedWeak;
			this.mIsLoaded = true;
		}

		private void Main_ServiceStateChangedWeak(object sender, Main.ServiceStateChangedEventArgs e)
		{
			// Close this window if the service is no longer running
			if (e.NewServiceState != CloudDriveComm.Comm.ServiceStates.Ready)
				this.Close();
		}

		/// <summary>
		/// Detaching the drive accessor makes any pending delayed UpdateCloudDrivesNow return at
		/// once. Clearing SelectedCloudDrive drops its Changed handler, and disabling the timer
		/// stops further refreshes.
		/// </summary>
		private void IOThreads_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			StoreCloudDrives = null;
			SelectedCloudDrive = null;
			TimerUpdate.Enabled = false;
		}

		/// <summary>
		/// The designer enables this timer with a 1000 ms interval. Any exception from a refresh is
		/// dropped and the next tick tries again. If UpdateIoRequests throws, that tick skips
		/// UpdateThreads.
		/// </summary>
		private void TimerUpdate_Tick(object sender, EventArgs e)
		{
			try
			{
				UpdateIoRequests();
				UpdateThreads();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Rebuilds the whole tree on each call instead of patching nodes. While Pause is checked
		/// it returns at once and leaves the tree as it was.
		/// </summary>
		private void UpdateIoRequests()
		{
			if (ToolStripButtonPause.Checked)
				return;

			// The scroll position is saved before Nodes.Clear resets it, and restored at the end.
			var scrollPosition = TreeViewIoRequests.GetScrollPosition();

			try
			{
				this.TreeViewIoRequests.BeginUpdate();
				this.TreeViewIoRequests.SuspendLayout();

				// SelectedIoRequestNode now points at a discarded node. AddIoRequests sets it
				// again if the selected request still appears.
				this.TreeViewIoRequests.Nodes.Clear();
				this.SelectedIoRequestNode = null;

				// The three group nodes are always added, untagged, with icons from
				// ImageListSmall. If no drive is selected, the tree shows them empty.
				var TreeViewIoRequestsNodeRead = this.TreeViewIoRequests.Nodes.Add("read", "Read", "down", "down");
				var TreeViewIoRequestsNodeWrite = this.TreeViewIoRequests.Nodes.Add("write", "Write", "up", "up");
				var TreeViewIoRequestsNodePrefetch = this.TreeViewIoRequests.Nodes.Add("prefetch", "Prefetch", "forward", "forward");

				// Returning inside try still resumes drawing in finally. It skips ExpandAll, the
				// selection reset and the scroll restore.
				if (this.SelectedCloudDrive == null)
					return;
				if (ToolStripButtonPause.Checked)
					return;

				// The lock is held for the whole read, including the recursive sub-request lookups
				// in AddIoRequests.
				using (Main.Store.UsingLockContext())
				{
					// A drive that has left the store leaves only the three empty groups.
					if (!Main.Store.IsInStore(this.SelectedCloudDrive))
						return;

					// The per-drive counters feed the Read and Prefetch group tooltips. "#,0" adds
					// thousands separators, so 12345 shows as 12,345. The Write group gets no
					// tooltip.
					var stats = Main.Store.GetFirstObject<DiskStatisticsInfo>(this.SelectedCloudDrive);
					if (stats != null)
					{
						TreeViewIoRequestsNodeRead.ToolTipText = string.Format("Reads: {0:#,0} (attached: {1:#,0})", stats.ReadCompletes, stats.AttachedReadCompletes);
						TreeViewIoRequestsNodePrefetch.ToolTipText = string.Format("Prefetches: {0:#,0} (attached: {1:#,0})", stats.PrefetchReadCompletes, stats.AttachedPrefetchReadCompletes);
					}

					// Top-level requests of the drive. Their sub-requests are fetched per request
					// inside AddIoRequests.
					var ioRequests = Main.Store.GetObjects<IoRequestInfo>(this.SelectedCloudDrive);

					// Read holds reads that are neither prefetch nor write verification. Write
					// holds non-reads plus write-verification reads. Prefetch holds prefetch
					// reads. The queries are deferred and run inside AddIoRequests while the lock
					// is still held.
					if (ToolStripButtonDownload.Checked)
						this.AddIoRequests(TreeViewIoRequestsNodeRead, from p in ioRequests where p.IsRead && p.IsPrefetch == false && p.IsWriteVerification == false select p);
					if (ToolStripButtonUpload.Checked)
						this.AddIoRequests(TreeViewIoRequestsNodeWrite, from p in ioRequests where p.IsRead == false || p.IsWriteVerification select p);
					if (ToolStripButtonReadPrefetch.Checked)
						this.AddIoRequests(TreeViewIoRequestsNodePrefetch, from p in ioRequests where p.IsRead && p.IsPrefetch select p);
				}

				// The designer hides the plus/minus buttons, so every node is expanded on each
				// rebuild.
				TreeViewIoRequests.ExpandAll();

				// The selected request is no longer shown, because it was closed and aged out or
				// filtered away, so the selection is dropped and thread highlighting stops.
				if (this.SelectedIoRequestNode == null)
					this.SelectedIoRequest = null;
			}
			finally
			{
				this.TreeViewIoRequests.ResumeLayout();
				this.TreeViewIoRequests.EndUpdate();
			}

			// Restored after EndUpdate so the new tree is laid out before scrolling.
			TreeViewIoRequests.SetScrollPosition(scrollPosition);
		}

		/// <summary>
		/// Adds a list of I/O requests to the specified tree node
		/// </summary>
		private void AddIoRequests(TreeNode node, IEnumerable<IoRequestInfo> ioRequests)
		{

			// Each accepted request adds one node and then recurses into its own sub-requests. The
			// tree depth follows the request nesting in the store.
			foreach (var ioRequest in ioRequests)
			{
				// A closed request is kept only if the cache or short-circuiting helped it.
				if (ioRequest.IsClosed && ioRequest.WasServicedByCache is false && ioRequest.WasShortCircuited is false)
					continue;

				// Even then, only closed reads stay. Closed writes are dropped.
				if (ioRequest.IsClosed && (ioRequest.WasServicedByCache || ioRequest.WasShortCircuited) && ioRequest.IsRead == false)
					continue;

				// Closed requests disappear once older than ClosedIoRequestDisplayTime. Age in
				// seconds is the tick difference divided by the frequency: at 10,000,000 ticks per
				// second, a 50,000,000-tick gap is 5 s, which is over 4 s, so the node is skipped.
				if (ioRequest.IsClosed == true && ((Main.Store.Timestamp - ioRequest.ClosedAtTimestamp) / (double)Main.Store.TimestampFrequency) > ClosedIoRequestDisplayTime.TotalSeconds)
					continue;

				// Sub-requests come straight from the store without the caller's queries, so the
				// Read and Write toggles are applied again here at every depth. This Read test
				// covers every non-prefetch read, including write-verification reads.
				if (ToolStripButtonDownload.Checked == false && ioRequest.IsRead && ioRequest.IsPrefetch == false)
					continue;
				if (ToolStripButtonUpload.Checked == false && ioRequest.IsRead == false)
					continue;

				// The node carries its IoRequestInfo in Tag. Selection and sorting tell request
				// nodes from the untagged group nodes this way.
				var subNode = new TreeNode();
				subNode.Tag = ioRequest;
				// For chunk 1234, part 2, this reads "Chunk: 1,234 x2, (State: …)" with the
				// pipeline state's name.
				subNode.Text = string.Format("Chunk: {0:#,0} x{1}, (State: {2})", ioRequest.UnduplicatedChunkNumber, ioRequest.DuplicatePart, ioRequest.ChunkIoPipelineState);
				// The icon is chosen in order: closed gets "check", then prefetch read "forward",
				// other read "down", otherwise "up".
				if (ioRequest.IsClosed)
					subNode.ImageKey = "check";
				else if ((ioRequest.IsRead && ioRequest.IsPrefetch))
					subNode.ImageKey = "forward";
				else if ((ioRequest.IsRead))
					subNode.ImageKey = "down";
				else
					subNode.ImageKey = "up";
				// Using the same key when selected keeps the icon from changing on click.
				subNode.SelectedImageKey = subNode.ImageKey;

				// The text colour is chosen by the first match, in this order: retry (dark orange
				// and bold), cache (blue), short circuit (dark magenta), prefetch (dark cyan),
				// write verification (green). These match the colour legend inside the same group
				// box.
				if (ioRequest.IsRetry)
				{
					subNode.ForeColor = Color.DarkOrange;
					subNode.NodeFont = new Font(this.TreeViewIoRequests.Font, FontStyle.Bold);
				}
				else if ((ioRequest.WasServicedByCache))
					subNode.ForeColor = Color.Blue;
				else if ((ioRequest.WasShortCircuited))
					subNode.ForeColor = Color.DarkMagenta;
				else if (ioRequest.IsPrefetch)
					subNode.ForeColor = Color.DarkCyan;
				else if (ioRequest.IsWriteVerification)
					subNode.ForeColor = Color.Green;

				AddIoSubRequestToolTip(subNode, ioRequest);

				node.Nodes.Add(subNode);

				// Nodes are recreated on each refresh, so the selected request is found again by
				// Id and repainted yellow. If two requests share an Id, the last one added wins.
				if (this.SelectedIoRequest != null && ioRequest.Id == this.SelectedIoRequest.Id)
				{
					subNode.BackColor = Color.Yellow;
					this.SelectedIoRequestNode = subNode;
				}

				// The current request is the parent key for its sub-requests in the store.
				var subIoRequests = Main.Store.GetObjects<IoRequestInfo>(ioRequest);

				this.AddIoRequests(subNode, subIoRequests);
			}
		}

		/// <summary>
		/// Adds a uniform tooltip to the specified I/O request.
		/// </summary>
		private void AddIoSubRequestToolTip(TreeNode node, IoRequestInfo ioRequestInfo)
		{
			// The tooltip is built in steps: an offset and length line, an optional cache note,
			// then either the short-circuit note or a note for the pipeline state. For example,
			// offset 4096 and length 512 give "Offset: 4,096, Length: 512".
			node.ToolTipText = string.Format("Offset: {0:#,0}, Length: {1:#,0}", ioRequestInfo.Offset, ioRequestInfo.Length);

			// Each section ends with a blank line. The final TrimEnd removes the one left after
			// the last section.
			node.ToolTipText += "\r\n\r\n";
			if (ioRequestInfo.WasServicedByCache)
			{
				node.ToolTipText += "This request was assisted by the cache.";
				node.ToolTipText += "\r\n\r\n";
			}

			// A short-circuited request gets only this note. Returning here skips the state note
			// and the final trim, which is fine because this text has no trailing line break.
			if (ioRequestInfo.WasShortCircuited)
			{
				node.ToolTipText += "Another thread was writing this chunk. Instead of waiting for that write to complete,\r\n we paused the write, read in the necessary data, and resumed the write.";
				return;
			}

			// States without a case add no text. The tooltip then ends after the offset line, or
			// after the cache note, once trimmed.
			switch (ioRequestInfo.ChunkIoPipelineState)
			{
				case ChunkIoPipelineStates.ReadSinglePartial:
					{
						node.ToolTipText += "A part of a chunk needs to be read in, but we can't do that. So we're reading in the whole chunk \r\nand will use only the part that we need.";

						break;
					}

				case ChunkIoPipelineStates.ReadSinglePartialWrite:
					{
						node.ToolTipText += "A part of a chunk needs to be written, but we can't do that, so we need to read the full chunk in, \r\nupdate the parts that changed and write the whole chunk back. However, there is already another thread doing this.\r\nAs an optimization, normally, we would join that other write, and coordinate with it in order to reduce \r\nthe total amount of I/O necessary. But, that write is either not a partial chunk write, \r\nor we can't join that write because it's too late. Therefore, we must wait until it finishes.";

						break;
					}

				case ChunkIoPipelineStates.WriteSingleFullFinal:
					{
						node.ToolTipText += "A whole chunk needs to be written, but there are other threads working on this chunk. We need to wait until they're done.";

						break;
					}

				case ChunkIoPipelineStates.WriteSingleRead:
					{
						node.ToolTipText += "A part of a chunk needs to be written, but we can't do that, so we need to read the full chunk in, \r\nupdate the parts that changed and write the whole chunk back. We're currently reading the whole chunk in.";

						break;
					}

				case ChunkIoPipelineStates.WriteSingleReadFinal:
					{
						node.ToolTipText += "A part of a chunk needs to be written, but we can't do that, so we need to read the full chunk in, \r\nupdate the parts that changed and write the whole chunk back. We've just finished reading the whole chunk in, \r\nand we're now waiting for other threads to finish making modifications to the chunk before we can write it back.";

						break;
					}

				case ChunkIoPipelineStates.WriteSingleWrite:
					{
						node.ToolTipText += "A part of a chunk needs to be written, but we can't do that, so we need to read the full chunk in, \r\nupdate the parts that changed and write the whole chunk back. We're currently writing the chunk back.";

						break;
					}

				case ChunkIoPipelineStates.WriteSingleJoinedToPartialWrite:
					{
						node.ToolTipText += "A part of a chunk needs to be written, but we can't do that, so we need to read the full chunk in, \r\nupdate the parts that changed and write the whole chunk back. However, there is already another thread doing this. \r\nAs an optimization, we've joined that other write, and are coordinating with it in order to reduce \r\nthe total amount of I/O necessary. We're waiting for the whole chunk to be read in before we can make our \r\nmodifications to it and write it back.";

						break;
					}

				case ChunkIoPipelineStates.WriteSingleJoinedToFullWrite:
					{
						node.ToolTipText += "A part of a chunk needs to be written, but we can't do that, so we need to read the full chunk in, \r\nupdate the parts that changed and write the whole chunk back. However, there is already another thread doing this. \r\nAs an optimization, we've joined that other write, and are coordinating with it in order to reduce \r\nthe total amount of I/O necessary. We're waiting for the whole, modified, chunk to be written before we can continue.";

						break;
					}

				case ChunkIoPipelineStates.ReadAlignedFullBlock:
					{
						node.ToolTipText += "This read request is required to be aligned to a particular block size. We are currently reading in \r\nthe entire block size and we will discard any extra data that we don't need.";

						break;
					}

				case ChunkIoPipelineStates.ReadAlignedBeforeFullBlock:
					{
						node.ToolTipText += "This read request is required to be aligned to a particular block size. We are currently reading in the beginning \r\npart of the request and we will discard any extra data that we read in due to the alignment requirements.\r\nThis process can issue up to 3 separate read requests, but requires less memory.";

						break;
					}

				case ChunkIoPipelineStates.ReadAlignedMiddleFullBlock:
					{
						node.ToolTipText += "This read request is required to be aligned to a particular block size. We are currently reading in the middle \r\npart of the request, respecting the alignment requirements.\r\nThis process can issue up to 3 separate read requests, but requires less memory.";

						break;
					}

				case ChunkIoPipelineStates.ReadAlignedAfterFullBlock:
					{
						node.ToolTipText += "This read request is required to be aligned to a particular block size. We are currently reading in the end \r\npart of the request and we will discard any extra data that we read in due to the alignment requirements.\r\nThis process can issue up to 3 separate read requests, but requires less memory.";

						break;
					}

				case ChunkIoPipelineStates.ReadAlignedEntireRequest:
					{
						node.ToolTipText += "This read request is required to be aligned to a particular block size. We are currently reading in the entire \r\nrequest while respecting those alignment requirements. We will discard any extra data that we don't need.\r\nThis process completes in 1 read requests, but requires more memory.";

						break;
					}

				case ChunkIoPipelineStates.WriteAlignedReadFullBlock:
					{
						node.ToolTipText += "This write request is required to be aligned to a particular block size. In order to do that, we need to \r\nread in the entire block, update it, and write it back. \r\nWe are currently reading in the block.";

						break;
					}

				case ChunkIoPipelineStates.WriteAlignedWriteFullBlock:
					{
						node.ToolTipText += "This write request is required to be aligned to a particular block size. In order to do that, we need to \r\nread in the entire block, update it, and write it back. \r\nWe are currently writing the block back.";

						break;
					}

				case ChunkIoPipelineStates.WriteAlignedReadBeforeFullBlock:
					{
						node.ToolTipText += "This write request is required to be aligned to a particular block size. In order to do that we've split up the request into 3 parts. \r\nThe beginning and end will need to be read in, updated, and written back. While the middle can simply be written as is. \r\nWe are currently reading in the beginning part of the request.\r\nThis process can issue multiple read and write requests, but requires less memory.";

						break;
					}

				case ChunkIoPipelineStates.WriteAlignedWriteBeforeFullBlock:
					{
						node.ToolTipText += "This write request is required to be aligned to a particular block size. In order to do that we've split up the request into 3 parts. \r\nThe beginning and end will need to be read in, updated, and written back. While the middle can simply be written as is. \r\nWe are currently writing the beginning part of the request.\r\nThis process can issue multiple read and write requests, but requires less memory.";

						break;
					}

				case ChunkIoPipelineStates.WriteAlignedWriteMiddleFullBlock:
					{
						node.ToolTipText += "This write request is required to be aligned to a particular block size. In order to do that we've split up the request into 3 parts. \r\nThe beginning and end will need to be read in, updated, and written back. While the middle can simply be written as is. \r\nWe are currently writing the middle part of the request.\r\nThis process can issue multiple read and write requests, but requires less memory.";

						break;
					}

				case ChunkIoPipelineStates.WriteAlignedReadAfterFullBlock:
					{
						node.ToolTipText += "This write request is required to be aligned to a particular block size. In order to do that we've split up the request into 3 parts. \r\nThe beginning and end will need to be read in, updated, and written back. While the middle can simply be written as is. \r\nWe are currently reading in the end part of the request.\r\nThis process can issue multiple read and write requests, but requires less memory.";

						break;
					}

				case ChunkIoPipelineStates.WriteAlignedWriteAfterFullBlock:
					{
						node.ToolTipText += "This write request is required to be aligned to a particular block size. In order to do that we've split up the request into 3 parts. \r\nThe beginning and end will need to be read in, updated, and written back. While the middle can simply be written as is. \r\nWe are currently writing the end part of the request.\r\nThis process can issue multiple read and write requests, but requires less memory.";

						break;
					}

				case ChunkIoPipelineStates.WriteAlignedReadEntireRequest:
					{
						node.ToolTipText += "This write request is required to be aligned to a particular block size. In order to satisfy the alignment requirements, \r\nwe're going to read in the entire request, plus some extra data. We will then update it and write it back.\r\nWe are reading in the request.\r\nThis process issues 1 read and 1 write request, but requires more memory.";

						break;
					}

				case ChunkIoPipelineStates.WriteAlignedWriteEntireRequest:
					{
						node.ToolTipText += "This write request is required to be aligned to a particular block size. In order to satisfy the alignment requirements, \r\nwe're going to read in the entire request, plus some extra data. We will then update it and write it back.\r\nWe are writing out the request.\r\nThis process issues 1 read and 1 write request, but requires more memory.";

						break;
					}

				case ChunkIoPipelineStates.WritePreBufferJoining:
					{
						node.ToolTipText += "This write request is required to be aligned to a particular block size. But before we can proceed, we need to wait until another thread has finished (write lock).";

						break;
					}

				case ChunkIoPipelineStates.WritePreBufferChecking:
					{
						node.ToolTipText += "This write request is required to be aligned to a particular block size. But before we can proceed, we need to wait until another thread has finished (read lock).";

						break;
					}

				case ChunkIoPipelineStates.VerifyVerificationBlockReadOnly:
					{
						node.ToolTipText += "This block of data needs to be verified. We've finished reading it in and are currently verifying it.";

						break;
					}

				case ChunkIoPipelineStates.VerifyVerificationBlockCopyingToCache:
					{
						node.ToolTipText += "This block of data needs to be verified. We've finished verifying it and are currently copying it to the local cache.";

						break;
					}

				case ChunkIoPipelineStates.VerifyVerificationBlockJoining:
					{
						node.ToolTipText += "This block of data needs to be verified. But before we can proceed, we need to wait until another thread has finished (read lock).";

						break;
					}

				case ChunkIoPipelineStates.WriteVerifyVerificationBlock:
					{
						node.ToolTipText += "This block of data is verified. We're currently computing the verification block before we start writing it out.";

						break;
					}

				case ChunkIoPipelineStates.WriteVerifyVerificationBlockJoining:
					{
						node.ToolTipText += "This block of data is verified. But before we can proceed, we need to wait until another thread has finished (write lock).";

						break;
					}

				case ChunkIoPipelineStates.VerifyChunkReadOnly:
					{
						node.ToolTipText += "This chunk of data needs to be verified. We've finished reading it in and are currently verifying it.";

						break;
					}

				case ChunkIoPipelineStates.WriteVerifyChunk:
					{
						node.ToolTipText += "This chunk of data is verified. We're currently computing the verification block before we start writing it out.";

						break;
					}

				case ChunkIoPipelineStates.ChunkJoiningReadLock:
					{
						node.ToolTipText += "Another thread is either reading or writing this chunk. We can't proceed until it finishes (read lock).";

						break;
					}

				case ChunkIoPipelineStates.ChunkJoiningWriteLock:
					{
						node.ToolTipText += "Another thread is either reading or writing this chunk. We can't proceed until it finishes (write lock).";

						break;
					}

				case ChunkIoPipelineStates.JoiningToPartialBeforeWrite:
					{
						node.ToolTipText += "While a chunk is being written, if we need to read the same chunk, we will pause the write, perform the read, and then resume the write. \r\nWe are currently waiting on the lock that manages the data structures that are necessary for this functionality.";

						break;
					}

				case ChunkIoPipelineStates.JoiningToPartialDuringWrite:
					{
						node.ToolTipText += "While a chunk is being written, if we need to read the same chunk, we will pause the write, perform the read, and then resume the write. \r\nWe are currently waiting for another thread to complete I/O on this chunk.";

						break;
					}

				case ChunkIoPipelineStates.PartialReadExclusiveDownloading:
					{
						node.ToolTipText += "While a chunk is being written, if we need to read the same chunk, we will pause the write, perform the read, and then resume the write.\r\nWe are currently reading in the requested data.";

						break;
					}

				case ChunkIoPipelineStates.CloudDownloadJoiningExclusive:
					{
						node.ToolTipText += "This chunk range should be downloaded exclusively and a part of this chunk is already being read in. We will wait for the other read to complete and use the data from that read.";

						break;
					}

				case ChunkIoPipelineStates.InitialCloudDownloadExclusive:
					{
						node.ToolTipText += "This chunk range should be downloaded exclusively, and data is currently being read in for this chunk.";

						break;
					}

				case ChunkIoPipelineStates.FinalCloudDownloadExclusive:
					{
						node.ToolTipText += "This chunk range should be downloaded exclusively. All the data was read in successfully and it's being propagated among all of the other threads.";

						break;
					}

				case ChunkIoPipelineStates.CloudDownloadWaiting:
					{
						node.ToolTipText += "This chunk range should be downloaded exclusively. We are waining for another thread that is downloading this chunk range.";

						break;
					}

				case ChunkIoPipelineStates.CloudDownloadingByAnotherThread:
					{
						node.ToolTipText += "This chunk range is already downloading. We are waining for the other thread that is downloading this chunk range to finish.\r\nOnce it does, we will copy the data from the other thread instead of downloading it again.";

						break;
					}

				case ChunkIoPipelineStates.TooManyRequestsInFlight:
					{
						node.ToolTipText += "There are currently too many ongoing requests. This request is waiting for an existing request to end.";

						break;
					}

				case ChunkIoPipelineStates.ThrottledOnHttpConnectionCount:
					{
						node.ToolTipText += "There are currently too many connections open. This request is waiting for an existing connection to close.";

						break;
					}

				case ChunkIoPipelineStates.WaitingOnProvider:
					{
						// Points the reader to the provider I/O thread list shown below the
						// request tree.
						node.ToolTipText += "The I/O provider is currently servicing this request. See below.";
						break;
					}
			}

			// Removes the blank line left by the last section. With no state text, only the offset
			// line, or the offset line plus the cache note, remains.
			node.ToolTipText = node.ToolTipText.TrimEnd('\r', '\n');
		}

		/// <summary>
		/// Turns a click into a persistent request selection shown by a yellow background, then
		/// clears the tree's own selection and highlights the matching threads.
		/// </summary>
		private void TreeViewIoRequests_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Group nodes have no Tag, so clicking Read, Write or Prefetch selects nothing.
			if (TreeViewIoRequests.SelectedNode.Tag == null)
			{
				TreeViewIoRequests.SelectedNode = null;
				return;
			}

			this.SelectedIoRequest = TreeViewIoRequests.SelectedNode.Tag as IoRequestInfo;

			if (this.SelectedIoRequest != null)
			{
				if (this.SelectedIoRequestNode != null)
				{
					// Only one node stays yellow. The previous one is reset before the new one is
					// painted.
					this.SelectedIoRequestNode.BackColor = Color.Transparent;
				}

				this.SelectedIoRequestNode = TreeViewIoRequests.SelectedNode;

				TreeViewIoRequests.SelectedNode.BackColor = Color.Yellow;
			}

			// Clear selection
			TreeViewIoRequests.SelectedNode = null;
			UpdateThreadsListHighlighting();
		}

		/// <summary>
		/// Shows the first selected thread in the main status bar. A running thread gets a progress
		/// bar and a chunk description. An ended thread hides the bar and shows its outcome.
		/// </summary>
		private void ListViewThreads_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (ListViewThreads.SelectedItems.Count == 0)
			{
				ToolStripProgressBarChunk.Visible = false;
				ToolStripStatusLabelChunkInfo.Visible = false;
			}
			else
			{
				var selectedThread = (IoThreadPerformanceInfo)this.ListViewThreads.SelectedItems[0].Tag;
				if (selectedThread.HasEnded == false)
				{
					ToolStripProgressBarChunk.Visible = true;
					ToolStripStatusLabelChunkInfo.Visible = true;
					// Progress is Processed divided by Length, as a rounded percentage capped at
					// 100. For example, 300 of 1200 bytes gives 25.
					ToolStripProgressBarChunk.Value = Math.Min(100, checked((int)Math.Round(selectedThread.Processed / (double)selectedThread.Length * 100.0d)));

					// "X8" prints offset and length as eight hex digits, so 4096 shows as
					// 0x00001000.
					string text = string.Format("Chunk: {0:#,0} x{1} (Offset: 0x{2:X8}, Length: 0x{3:X8})", selectedThread.UnduplicatedChunkNumber, selectedThread.DuplicatePart, selectedThread.Offset, selectedThread.Length);
					if (selectedThread.IsPrefetch)
						text += " (prefetch)";
					if (selectedThread.IsWriteVerification)
						text += " (upload verification)";
					// A missing retry error message is shown as "?".
					if (selectedThread.IsRetry)
						text += string.Format(" (retrying after error: {0})", selectedThread.RetryErrorMessage ?? "?");
					ToolStripStatusLabelChunkInfo.Text = text;
				}
				else
				{
					ToolStripProgressBarChunk.Visible = false;
					ToolStripStatusLabelChunkInfo.Visible = true;
					if (selectedThread.CompletedSuccessfully)
					{
						if (selectedThread.IsRetry)
							ToolStripStatusLabelChunkInfo.Text = string.Format("Transfer completed successfully after error: {0}", selectedThread.RetryErrorMessage ?? "?");
						else
							ToolStripStatusLabelChunkInfo.Text = string.Format("Transfer completed successfully.");
					}
					else
						ToolStripStatusLabelChunkInfo.Text = string.Format("Transfer failed. Error occurred: {0}", selectedThread.ErrorMessage);
				}
			}
		}

		/// <summary>
		/// Rebuilds the thread list of the selected drive, with the same Read/Write/Prefetch
		/// filters as the request tree. Ended threads stay listed for CompletedThreadDisplayTime,
		/// or FailedThreadDisplayTime after a failure, while Closed is checked.
		/// </summary>
		private void UpdateThreads()
		{
			// While Pause is checked the list is frozen along with the tree.
			if (ToolStripButtonPause.Checked)
				return;

			// The selection is kept by thread Id, because the items are rebuilt on every refresh.
			var selectedThread = ListViewThreads.SelectedItems.Count == 0 ? null : ListViewThreads.SelectedItems[0].Tag as IoThreadPerformanceInfo;

			// BeginUpdate is paired with EndUpdate in finally, so an early return or exception
			// still resumes drawing. Those exits skip the highlighting at the end.
			ListViewThreads.BeginUpdate();
			try
			{
				ListViewThreads.Items.Clear();
				if (this.SelectedCloudDrive == null)
					return;

				using (Main.Store.UsingLockContext())
				{
					if (!Main.Store.IsInStore(this.SelectedCloudDrive))
						return;

					foreach (var thread in Main.Store.GetObjects<IoThreadPerformanceInfo>(this.SelectedCloudDrive))
					{
						// The same split as the request tree. A write-verification read counts as
						// an upload, not a download, and a prefetch read is neither unless it is
						// also a verification.
						bool isDownload = thread.IsRead && thread.IsPrefetch == false && thread.IsWriteVerification == false;
						bool isUpload = thread.IsRead == false || thread.IsWriteVerification;
						// A thread is hidden if any class it belongs to is switched off.
						if ((isDownload && ToolStripButtonDownload.Checked == false) || (isUpload && ToolStripButtonUpload.Checked == false) || (thread.IsRead && thread.IsPrefetch && ToolStripButtonReadPrefetch.Checked == false))
							continue;

						// Timestamps are store ticks; dividing by the frequency gives seconds.
						double frequency = Main.Store.TimestampFrequency;
						// Ended threads are hidden entirely when Closed is unchecked. Otherwise
						// they stay until their age passes 4 s after success or 15 s after
						// failure.
						if (thread.HasEnded)
						{
							TimeSpan displayTime = thread.CompletedSuccessfully ? CompletedThreadDisplayTime : FailedThreadDisplayTime;
							if (ToolStripButtonShowClosed.Checked == false || (Main.Store.Timestamp - thread.EndedAtTimestamp) / frequency > displayTime.TotalSeconds)
								continue;
						}
						// Duration runs to the end time for ended threads and to now for running
						// ones. With 1,000,000 ticks per second, a start at 1,000,000 and a
						// current time of 3,500,000 give 2.5, shown as "2.5 s".
						double seconds = ((thread.HasEnded ? thread.EndedAtTimestamp : Main.Store.Timestamp) - thread.StartedAtTimestamp) / frequency;

						// The item's own text is left empty for the icon column. The sub-items
						// follow the designer's column order: ID, Type, Duration, Chunk, Offset,
						// Length, Progress, Response time, Speed.
						var item = new ListViewItem();
						item.Tag = thread;
						if (thread.HasEnded)
							item.ImageKey = thread.CompletedSuccessfully ? "check" : "close";
						else if (thread.IsRead && thread.IsPrefetch)
							item.ImageKey = "forward";
						else if (isDownload)
							item.ImageKey = "down";
						else
							item.ImageKey = "up";

						// Prefetch takes precedence over Verify, and Verify over Read or Write. A
						// retry adds " (retry)".
						string type = thread.IsPrefetch ? "Prefetch" : (thread.IsWriteVerification ? "Verify" : (thread.IsRead ? "Read" : "Write"));
						item.SubItems.Add(thread.Id.ToString());
						item.SubItems.Add(thread.IsRetry ? type + " (retry)" : type);
						item.SubItems.Add(string.Format("{0:0.0} s", seconds));
						item.SubItems.Add(string.Format("{0:#,0} x{1}", thread.UnduplicatedChunkNumber, thread.DuplicatePart));
						item.SubItems.Add(string.Format("{0:#,0}", thread.Offset));
						item.SubItems.Add(string.Format("{0:#,0}", thread.Length));
						// A zero length leaves the cell blank instead of dividing by zero.
						// Otherwise 750 of 1000 bytes shows "75 %", capped at 100.
						item.SubItems.Add(thread.Length == 0 ? "" : string.Format("{0:0} %", Math.Min(100d, thread.Processed / (double)thread.Length * 100d)));
						// A response timestamp of 0 means the provider has not answered yet.
						item.SubItems.Add(thread.ResponseAtTimestamp == 0 ? "" : string.Format("{0:0.000} s", (thread.ResponseAtTimestamp - thread.StartedAtTimestamp) / frequency));
						// Speed is bytes processed per second of duration. The cell is blank when
						// the duration is zero or negative.
						item.SubItems.Add(seconds <= 0 ? "" : Str.ToHumanSize((ulong)(thread.Processed / seconds), false) + "/s");

						// Colour priority: failed threads red, then retry dark orange, prefetch
						// dark cyan, write verification green. This matches the Error, Retry,
						// Prefetch and Write Verification legend in the same group box.
						if (thread.HasEnded && thread.CompletedSuccessfully == false)
							item.ForeColor = Color.Red;
						else if (thread.IsRetry)
							item.ForeColor = Color.DarkOrange;
						else if (thread.IsPrefetch)
							item.ForeColor = Color.DarkCyan;
						else if (thread.IsWriteVerification)
							item.ForeColor = Color.Green;

						ListViewThreads.Items.Add(item);
						// Reselects the thread that was selected before the rebuild, matched by
						// Id. If it has aged out, the selection is lost.
						if (selectedThread != null && thread.Id == selectedThread.Id)
							item.Selected = true;
					}
				}
			}
			finally
			{
				ListViewThreads.EndUpdate();
			}

			// Rebuilt items have default backgrounds, so the yellow marks for the selected request
			// are applied again.
			UpdateThreadsListHighlighting();
		}

		/// <summary>
		/// Paints yellow every thread whose IoRequestId equals the selected request's Id and clears
		/// the rest. With no request selected it changes nothing.
		/// </summary>
		private void UpdateThreadsListHighlighting()
		{
			if (this.SelectedIoRequest != null)
			{

				this.ListViewThreads.BeginUpdate();
				try
				{
					foreach (ListViewItem item in this.ListViewThreads.Items)
					{
						var ioThreadPerformanceInfo = item.Tag as IoThreadPerformanceInfo;
						if (ioThreadPerformanceInfo == null)
						{
							item.BackColor = Color.Transparent;
						}
						else if (this.SelectedIoRequest.Id == ioThreadPerformanceInfo.IoRequestId)
						{
							item.BackColor = Color.Yellow;
						}
						else
						{
							item.BackColor = Color.Transparent;
						}
					}
				}
				finally
				{
					ListViewThreads.EndUpdate();
				}
			}
		}

		/// <summary>
		/// Maps the combo index straight into mCloudDrives, which holds the same order. Index -1
		/// clears the drive and disables the controls. Either way both views and the drive controls
		/// refresh at once.
		/// </summary>
		private void ToolStripComboBoxCloudDrive_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (ToolStripComboBoxCloudDrive.SelectedIndex >= 0)
			{
				SelectedCloudDrive = mCloudDrives.ElementAt(ToolStripComboBoxCloudDrive.SelectedIndex);
				ToolStripComboBoxCloudDrive.Enabled = true;
				ToolStripButtonDriveDetails.Enabled = true;
				// The full drive name goes in the tooltip, since the 200-pixel box may cut it off.
				ToolStripComboBoxCloudDrive.ToolTipText = Conversions.ToString(ToolStripComboBoxCloudDrive.Items[ToolStripComboBoxCloudDrive.SelectedIndex]);
			}
			else
			{
				SelectedCloudDrive = null;
				ToolStripComboBoxCloudDrive.Enabled = false;
				ToolStripButtonDriveDetails.Enabled = false;
				ToolStripComboBoxCloudDrive.ToolTipText = null;
			}

			UpdateIoRequests();
			UpdateThreads();
			UpdateSelectedDriveInfo();
		}

		/// <summary>
		/// Used when ShowWindow finds the window already open. An unknown Uid, or the default Guid,
		/// changes nothing. Setting an index that is already selected raises no change event, so
		/// nothing refreshes then either.
		/// </summary>
		internal void SelectCloudDrive(Guid cloudDriveUid)
		{
			if (cloudDriveUid == default(Guid))
				return;

			for (int index = 0; index < mCloudDrives.Length; index++)
			{
				if (mCloudDrives[index].Uid == cloudDriveUid)
				{
					ToolStripComboBoxCloudDrive.SelectedIndex = index;
					return;
				}
			}
		}

		/// <summary>
		/// Store changes to the drive set are handled through the delayed path.
		/// </summary>
		private void StoreCloudDrives_Changed(MultipleItemsEach<CloudDriveInfo> sender, CoveUtil.OmniStore.Accessors.ChangedEventArgs e)
		{
			UpdateCloudDrives(false);
		}

		/// <summary>
		/// Passing true rebuilds now, as Load needs. False queues one call through the
		/// DelayedAction, so repeated notifications collapse into fewer rebuilds.
		/// </summary>
		private void UpdateCloudDrives(bool immediately = false)
		{
			if (immediately)
			{
				UpdateCloudDrivesNow();
				return;
			}

			mStoreSaveDelayedAction.CallSoon(new Action(UpdateCloudDrivesNow));
		}

		/// <summary>
		/// Rebuilds the online drive list and the combo box, then restores the selection in this
		/// order: the requested drive, then the current drive at its new position, then the first
		/// drive.
		/// </summary>
		private void UpdateCloudDrivesNow()
		{
			// Null means the window is closing or closed, so a queued call does nothing.
			if (StoreCloudDrives == null)
				return;

			// When called off the UI thread, the method runs again on the UI thread through
			// Invoke, and the caller waits for it.
			if (InvokeRequired)
			{
				this.Invoke(new Action(UpdateCloudDrivesNow));
				return;
			}

			mCloudDrives = StoreCloudDrives.Items.Where(p => p.IsOnline).OrderBy(p => p.GetName(Main.Store)).ToArray();

			// A drive that went offline or left the store is dropped from the selection, and the
			// first drive is chosen below.
			if (SelectedCloudDrive != null && !mCloudDrives.Any(p => p.Uid == SelectedCloudDrive.Uid))
				SelectedCloudDrive = null;

			ToolStripComboBoxCloudDrive.BeginUpdate();
			try
			{
				// New wrappers are made on every rebuild. Their Title changes queue another
				// rebuild so renamed drives show their new names.
				mCloudDriveDataInfos = mCloudDrives.Select(p => new CloudDriveDataInfo(p)).ToArray();
				foreach (var cloudDriveDataInfo in mCloudDriveDataInfos)
				{
					cloudDriveDataInfo.PropertyChanged += CloudDriveDataInfo_PropertyChanged;
				}

				// The items are replaced only when the names or their order differ, so an
				// unchanged list keeps its current selection.
				string[] names = mCloudDriveDataInfos.Select(p => p.ToString()).ToArray();
				if (!names.SequenceEqual(ToolStripComboBoxCloudDrive.Items.Cast<string>()))
				{
					ToolStripComboBoxCloudDrive.Items.Clear();
					ToolStripComboBoxCloudDrive.Items.AddRange(names);
				}

				if (ToolStripComboBoxCloudDrive.Items.Count > 0)
				{
					// A requested Uid not found yet, for example a drive not online, stays pending
					// for a later rebuild. Once found it is applied and cleared.
					if (mSelectedCloudDriveUid != default(Guid))
					{
						int requestedIndex = -1;
						for (int index = 0; index < mCloudDrives.Length; index++)
						{
							if (mCloudDrives[index].Uid == mSelectedCloudDriveUid)
							{
								requestedIndex = index;
								break;
							}
						}

						if (requestedIndex >= 0)
						{
							// Setting the index it already has raises no event, so the handler is
							// called directly to refresh the views.
							if (ToolStripComboBoxCloudDrive.SelectedIndex != requestedIndex)
								ToolStripComboBoxCloudDrive.SelectedIndex = requestedIndex;
							else
								ToolStripComboBoxCloudDrive_SelectedIndexChanged(ToolStripComboBoxCloudDrive, new EventArgs());

							mSelectedCloudDriveUid = default(Guid);
						}
					}

					// After sorting, the current drive may sit at a new position. Its index is
					// looked up again so the combo box and mCloudDrives still agree.
					if (SelectedCloudDrive != null)
					{
						int selectedIndex = -1;
						for (int index = 0; index < mCloudDrives.Length; index++)
						{
							if (mCloudDrives[index].Uid == SelectedCloudDrive.Uid)
							{
								selectedIndex = index;
								break;
							}
						}

						if (selectedIndex >= 0)
						{
							if (ToolStripComboBoxCloudDrive.SelectedIndex != selectedIndex)
								ToolStripComboBoxCloudDrive.SelectedIndex = selectedIndex;
							else
								ToolStripComboBoxCloudDrive_SelectedIndexChanged(ToolStripComboBoxCloudDrive, new EventArgs());
						}
					}

					if (ToolStripComboBoxCloudDrive.SelectedIndex < 0)
						ToolStripComboBoxCloudDrive.SelectedIndex = 0;
				}
			}
			finally
			{
				ToolStripComboBoxCloudDrive.EndUpdate();
			}

			// With no online drives, the combo box and Details button are disabled.
			if (mCloudDrives.Length == 0)
			{
				ToolStripComboBoxCloudDrive.Enabled = false;
				ToolStripButtonDriveDetails.Enabled = false;
			}
			else
			{
				ToolStripComboBoxCloudDrive.Enabled = true;
				ToolStripButtonDriveDetails.Enabled = true;
			}

			UpdateSelectedDriveInfo();
		}

		/// <summary>
		/// An empty property name means all properties changed, so it triggers a refresh like a
		/// Title change.
		/// </summary>
		private void CloudDriveDataInfo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == "Title")
				UpdateCloudDrives(false);
		}

		/// <summary>
		/// Changes to the selected drive's store object refresh the write button and menu check
		/// marks.
		/// </summary>
		private void SelectedCloudDrive_Changed(IStorable sender)
		{
			UpdateSelectedDriveInfo();
		}

		/// <summary>
		/// Holds the modeless window. Its Closed handler clears the field, so the next ShowWindow
		/// opens a fresh one.
		/// </summary>
		private static IOThreads _IoThreadsWindow
		{
			get { return mIoThreadsWindow; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = IoThreadsWindow_Closed;
				if (mIoThreadsWindow != null)
				{
					mIoThreadsWindow.Closed -= eventHandler;
				}
				mIoThreadsWindow = value;
				if (mIoThreadsWindow != null)
				{
					mIoThreadsWindow.Closed += eventHandler;
				}
			}
		}

		private static void IoThreadsWindow_Closed(object sender, EventArgs e)
		{
			_IoThreadsWindow = null;
		}

		/// <summary>
		/// With no open window, it opens one modeless, owned by the main window, if that exists.
		/// Otherwise it opens one modal, which is not stored in the static field. With a window
		/// open, it brings that window forward and switches to the requested drive.
		/// </summary>
		public static void ShowWindow(Guid selectedCloudDriveUid = default(Guid))
		{
			if (_IoThreadsWindow == null)
			{
				if (MainWindow.Instance != null)
				{
					// The main window is wrapped through WindowInteropHelper as a Win32 owner, so
					// this form can be shown owned by it.
					var owner = new NativeWindow();
					owner.AssignHandle(new WindowInteropHelper(MainWindow.Instance).Handle);
					_IoThreadsWindow = new IOThreads(selectedCloudDriveUid);
					_IoThreadsWindow.Show(owner);
					return;
				}

				new IOThreads(selectedCloudDriveUid).ShowDialog();
				return;
			}

			_IoThreadsWindow.Activate();
			_IoThreadsWindow.SelectCloudDrive(selectedCloudDriveUid);
		}

		/// <summary>
		/// Opens modal drive details for the selected drive. It does nothing if no drive is
		/// selected.
		/// </summary>
		private void ToolStripButtonDriveDetails_Click(object sender, EventArgs e)
		{
			if (SelectedCloudDrive != null)
				new CloudDriveUI.DriveDetails.DriveDetailsForm(SelectedCloudDrive).ShowDialog(this);
		}

		private void ToolStripButtonShowLog_Click(object sender, EventArgs e)
		{
			Console.ShowWindow();
		}

		/// <summary>
		/// Sets the write button from the drive's stored options and every menu check mark from
		/// mOptions. The "No…" options are inverted, so NoRamCache false shows RAM cache checked.
		/// </summary>
		private void UpdateSelectedDriveInfo()
		{
			if (SelectedCloudDrive == null)
			{
				ToolStripButtonWritingEnabled.Checked = false;
				ToolStripButtonWritingEnabled.Enabled = false;
			}
			else
			{
				ToolStripButtonWritingEnabled.Enabled = true;
				var options = GetCloudDriveOptions(SelectedCloudDrive);
				// If the drive has left the store, the method returns here and the menu check
				// marks are not updated.
				if (options == null)
					return;
				ToolStripButtonWritingEnabled.Checked = !options.IoManagerWriteDisabled;
			}

			// Setting Checked raises CheckedChanged. Before Load ends the handlers ignore it, and
			// after that they write the same value back.
			SecurityErrorToolStripMenuItem.Checked = mOptions.StopUploadingOnSecurityError;
			AnyErrorToolStripMenuItem.Checked = mOptions.StopUploadingOnError;
			HTTPCodeToolStripMenuItem.Checked = mOptions.StopUploadingOnSpecificHttpErrors;
			VerificationErrorToolStripMenuItem.Checked = mOptions.StopUploadingOnVerificationError;
			ShortCircuitingToolStripMenuItem.Checked = !mOptions.NoShortCircuit;
			RAMCacheToolStripMenuItem.Checked = !mOptions.NoRamCache;
			HandleCachingToolStripMenuItem.Checked = !mOptions.NoCacheHandleCaching;
			WriteThreadBoostingToolStripMenuItem.Checked = !mOptions.NoWriteThreadBoosting;
			KernelReadBufferingToolStripMenuItem.Checked = !mOptions.NoReadKernelBuffering;
			WritePrebufferingToolStripMenuItem.Checked = !mOptions.NoWritePreBuffering;
			SimulateReadErrorsToolStripMenuItem.Checked = mOptions.SimulateReadErrors;
			SimulateWriteErrorsToolStripMenuItem.Checked = mOptions.SimulateWriteErrors;
			SimulateReadTimeoutsToolStripMenuItem.Checked = mOptions.SimulateReadTimeouts;
			SimulateReadLockupsToolStripMenuItem.Checked = mOptions.SimulateReadLockups;
			SimulateWriteTimeoutsToolStripMenuItem.Checked = mOptions.SimulateWriteTimeouts;
			SimulateReadFailuresToolStripMenuItem.Checked = mOptions.SimulateReadFailures;
			SimulateWriteFailuresToolStripMenuItem.Checked = mOptions.SimulateWriteFailures;
			SimulateSecurityErrorsToolStripMenuItem.Checked = mOptions.SimulateSecurityErrors;
			SimulateErrorsWhileMountingToolStripMenuItem.Checked = mOptions.SimulateErrorsInMount;
		}

		/// <summary>
		/// Runs only after Load, with a drive selected. The actual check mark change happens only
		/// after the service accepts the new setting.
		/// </summary>
		private void ToolStripButtonWritingEnabled_Click(object sender, EventArgs e)
		{
			if (mIsLoaded && SelectedCloudDrive != null)
			{
				// A null result means the drive is no longer in the store, so nothing is saved.
				var options = GetCloudDriveOptions(SelectedCloudDrive);
				if (options == null)
					return;
				// The button does not check itself on click, so a checked button means writing is
				// on and is now turned off. After a successful save the check mark is set from the
				// saved value; after a failure it stays as it was.
				options.IoManagerWriteDisabled = ToolStripButtonWritingEnabled.Checked;
				if (SetCloudDriveOptions(SelectedCloudDrive, options))
					ToolStripButtonWritingEnabled.Checked = !options.IoManagerWriteDisabled;
			}
		}

		/// <summary>
		/// Each CheckedChanged handler below copies one check mark into mOptions once the window is
		/// loaded.
		/// </summary>
		private void AnyErrorToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			if (mIsLoaded)
				mOptions.StopUploadingOnError = AnyErrorToolStripMenuItem.Checked;
		}

		private void SecurityErrorToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			if (mIsLoaded)
				mOptions.StopUploadingOnSecurityError = SecurityErrorToolStripMenuItem.Checked;
		}

		/// <summary>
		/// This item is not check-on-click. The dialog edits the HTTP code list by ref. Only when
		/// it returns true are the list and check mark updated, and the item is checked when the
		/// list has at least one code.
		/// </summary>
		private void HTTPCodeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			IEnumerable<int> httpErrors = mOptions.StopUploadingOnHttpErrors;
			if (CloudDriveDialogs.HttpErrorFilter.EditHttpErrors(ref httpErrors))
			{
				mOptions.StopUploadingOnHttpErrors = httpErrors;
				HTTPCodeToolStripMenuItem.Checked = httpErrors != null && httpErrors.Any();
			}
		}

		private void VerificationErrorToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			if (mIsLoaded)
				mOptions.StopUploadingOnVerificationError = VerificationErrorToolStripMenuItem.Checked;
		}

		/// <summary>
		/// Handlers for the optimization items store the inverse, because the options hold "No…"
		/// flags. Unchecking Handle caching sets NoCacheHandleCaching to true.
		/// </summary>
		private void HandleCachingToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			if (mIsLoaded)
				mOptions.NoCacheHandleCaching = !HandleCachingToolStripMenuItem.Checked;
		}

		private void RAMCacheToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			if (mIsLoaded)
				mOptions.NoRamCache = !RAMCacheToolStripMenuItem.Checked;
		}

		private void ShortCircuitingToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			if (mIsLoaded)
				mOptions.NoShortCircuit = !ShortCircuitingToolStripMenuItem.Checked;
		}

		private void WriteThreadBoostingToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			if (mIsLoaded)
				mOptions.NoWriteThreadBoosting = !WriteThreadBoostingToolStripMenuItem.Checked;
		}

		private void KernelReadBufferingToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			if (mIsLoaded)
				mOptions.NoReadKernelBuffering = !KernelReadBufferingToolStripMenuItem.Checked;
		}

		private void WritePrebufferingToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			if (mIsLoaded)
				mOptions.NoWritePreBuffering = !WritePrebufferingToolStripMenuItem.Checked;
		}

		private void SimulateReadErrorsToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			if (mIsLoaded)
				mOptions.SimulateReadErrors = SimulateReadErrorsToolStripMenuItem.Checked;
		}

		private void SimulateWriteErrorsToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			if (mIsLoaded)
				mOptions.SimulateWriteErrors = SimulateWriteErrorsToolStripMenuItem.Checked;
		}

		private void SimulateReadTimeoutsToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			if (mIsLoaded)
				mOptions.SimulateReadTimeouts = SimulateReadTimeoutsToolStripMenuItem.Checked;
		}

		private void SimulateReadLockupsToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			if (mIsLoaded)
				mOptions.SimulateReadLockups = SimulateReadLockupsToolStripMenuItem.Checked;
		}

		private void SimulateWriteTimeoutsToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			if (mIsLoaded)
				mOptions.SimulateWriteTimeouts = SimulateWriteTimeoutsToolStripMenuItem.Checked;
		}

		private void SimulateReadFailuresToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			if (mIsLoaded)
				mOptions.SimulateReadFailures = SimulateReadFailuresToolStripMenuItem.Checked;
		}

		private void SimulateWriteFailuresToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			if (mIsLoaded)
				mOptions.SimulateWriteFailures = SimulateWriteFailuresToolStripMenuItem.Checked;
		}

		private void SimulateSecurityErrorsToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			if (mIsLoaded)
				mOptions.SimulateSecurityErrors = SimulateSecurityErrorsToolStripMenuItem.Checked;
		}

		private void SimulateErrorsWhileMountingToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			if (mIsLoaded)
				mOptions.SimulateErrorsInMount = SimulateErrorsWhileMountingToolStripMenuItem.Checked;
		}

		/// <summary>
		/// Returns null when the drive is no longer in the store. The membership check and the
		/// lookup run under one lock.
		/// </summary>
		private CloudDriveOptions GetCloudDriveOptions(CloudDriveInfo cloudDrive)
		{
			var store = Main.Store;
			using (store.UsingLockContext())
			{
				if (!store.IsInStore(cloudDrive))
					return null;

				return store.GetFirstObject<CloudDriveOptions>(cloudDrive);
			}
		}

		/// <summary>
		/// Checks the drive under the store lock and copies its Uid, then releases the lock before
		/// sending the options through the service. A missing drive or a failed send shows an error
		/// dialog and returns false.
		/// </summary>
		private bool SetCloudDriveOptions(CloudDriveInfo cloudDrive, CloudDriveOptions options)
		{
			var store = Main.Store;
			Guid cloudDriveUid;
			using (store.UsingLockContext())
			{
				if (!store.IsInStore(cloudDrive))
				{
					CloudDriveDialogs.MessageDialogs.ShowError(ResourceUI.General_ErrorSaving, new Exception("Cloud drive not found."));
					return false;
				}

				cloudDriveUid = cloudDrive.Uid;
			}

			try
			{
				CloudDriveComm.Comm1.Create().SetDiskOptions(cloudDriveUid, options);
			}
			catch (Exception ex)
			{
				CloudDriveDialogs.MessageDialogs.ShowError(ResourceUI.General_ErrorSaving, ex);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Sorts I/O request nodes by start time, newest first.
		/// </summary>
		private sealed class TreeNodeComparer : IComparer
		{
			/// <summary>
			/// Sibling nodes are either all group nodes or all request nodes. Requests sort by
			/// start time descending, so a start at 900 sorts before one at 500. Group nodes have
			/// no Tag and sort by their text.
			/// </summary>
			public int Compare(object x, object y)
			{
				var nodeX = (TreeNode)x;
				var nodeY = (TreeNode)y;
				var ioRequestX = nodeX.Tag as IoRequestInfo;
				var ioRequestY = nodeY.Tag as IoRequestInfo;

				if (ioRequestX != null && ioRequestY != null)
					return ioRequestY.StartedAtTimestamp.CompareTo(ioRequestX.StartedAtTimestamp);

				return nodeX.Text.CompareTo(nodeY.Text);
			}
		}

		/// <summary>
		/// Sorts provider I/O thread items by ID, highest first.
		/// </summary>
		private sealed class ThreadItemComparer : IComparer
		{
			/// <summary>
			/// Every item from UpdateThreads carries a tag, so items sort by thread Id descending:
			/// Id 42 comes before Id 7. The text fallback only applies to untagged items.
			/// </summary>
			public int Compare(object x, object y)
			{
				var itemX = (ListViewItem)x;
				var itemY = (ListViewItem)y;
				var threadX = itemX.Tag as IoThreadPerformanceInfo;
				var threadY = itemY.Tag as IoThreadPerformanceInfo;

				if (threadX != null && threadY != null)
					return threadY.Id.CompareTo(threadX.Id);

				return itemX.Text.CompareTo(itemY.Text);
			}
		}
	}
}
