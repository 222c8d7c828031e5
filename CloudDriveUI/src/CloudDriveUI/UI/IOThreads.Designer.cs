using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;

namespace CloudDriveUI.UI
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public sealed partial class IOThreads : System.Windows.Forms.Form
	{

		//Form overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && components != null)
				{
					components.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IOThreads));
			this.ListViewThreads = new CoveUtil.UI.WinForms.SmoothListView();
			this.ColumnHeaderIcon = new System.Windows.Forms.ColumnHeader();
			this.ColumnHeaderId = new System.Windows.Forms.ColumnHeader();
			this.ColumnHeaderType = new System.Windows.Forms.ColumnHeader();
			this.ColumnHeaderDuration = new System.Windows.Forms.ColumnHeader();
			this.ColumnHeaderChunk = new System.Windows.Forms.ColumnHeader();
			this.ColumnHeaderOffset = new System.Windows.Forms.ColumnHeader();
			this.ColumnHeaderLength = new System.Windows.Forms.ColumnHeader();
			this.ColumnHeaderProgress = new System.Windows.Forms.ColumnHeader();
			this.ColumnHeaderResponseTime = new System.Windows.Forms.ColumnHeader();
			this.ColumnHeaderSpeed = new System.Windows.Forms.ColumnHeader();
			this.ImageListSmall = new System.Windows.Forms.ImageList(this.components);
			this.StatusStripMain = new System.Windows.Forms.StatusStrip();
			this.ToolStripProgressBarChunk = new System.Windows.Forms.ToolStripProgressBar();
			this.ToolStripStatusLabelChunkInfo = new System.Windows.Forms.ToolStripStatusLabel();
			this.ToolStripContainerMain = new System.Windows.Forms.ToolStripContainer();
			this.TableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.GroupBox2 = new System.Windows.Forms.GroupBox();
			this.ToolStripContainer2 = new System.Windows.Forms.ToolStripContainer();
			this.StatusStripIoRequestsLegend = new System.Windows.Forms.StatusStrip();
			this.ToolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.ToolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
			this.ToolStripStatusLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
			this.ToolStripStatusLabel4 = new System.Windows.Forms.ToolStripStatusLabel();
			this.GroupBox1 = new System.Windows.Forms.GroupBox();
			this.ToolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
			this.TreeViewIoRequests = new CoveUtil.UI.WinForms.SmoothTreeView();
			this.StatusStripProviderIoLegend = new System.Windows.Forms.StatusStrip();
			this.ToolStripStatusLabel6 = new System.Windows.Forms.ToolStripStatusLabel();
			this.ToolStripStatusLabel7 = new System.Windows.Forms.ToolStripStatusLabel();
			this.ToolStripStatusLabel5 = new System.Windows.Forms.ToolStripStatusLabel();
			this.ToolStripStatusLabel8 = new System.Windows.Forms.ToolStripStatusLabel();
			this.ToolStripStatusLabel9 = new System.Windows.Forms.ToolStripStatusLabel();
			this.ToolStripDrive = new System.Windows.Forms.ToolStrip();
			this.ToolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
			this.ToolStripComboBoxCloudDrive = new System.Windows.Forms.ToolStripComboBox();
			this.ToolStripButtonDriveDetails = new System.Windows.Forms.ToolStripButton();
			this.ToolStripButtonWritingEnabled = new System.Windows.Forms.ToolStripButton();
			this.ToolStripServiceLog = new System.Windows.Forms.ToolStrip();
			this.ToolStripButtonShowLog = new System.Windows.Forms.ToolStripButton();
			this.ToolStripDebug = new System.Windows.Forms.ToolStrip();
			this.ToolStripDropDownButtonPauseWriting = new System.Windows.Forms.ToolStripDropDownButton();
			this.AnyErrorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.SecurityErrorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.HTTPCodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.VerificationErrorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripDropDownButtonOptimizations = new System.Windows.Forms.ToolStripDropDownButton();
			this.HandleCachingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.RAMCacheToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ShortCircuitingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.WriteThreadBoostingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.KernelReadBufferingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.WritePrebufferingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripDropDownButtonSimulate = new System.Windows.Forms.ToolStripDropDownButton();
			this.SimulateReadErrorsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.SimulateWriteErrorsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.SimulateReadFailuresToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.SimulateWriteFailuresToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.SimulateReadTimeoutsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.SimulateReadLockupsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.SimulateWriteTimeoutsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
			this.SimulateSecurityErrorsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
			this.SimulateErrorsWhileMountingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripShow = new System.Windows.Forms.ToolStrip();
			this.ToolStripLabel3 = new System.Windows.Forms.ToolStripLabel();
			this.ToolStripButtonReadPrefetch = new System.Windows.Forms.ToolStripButton();
			this.ToolStripButtonDownload = new System.Windows.Forms.ToolStripButton();
			this.ToolStripButtonUpload = new System.Windows.Forms.ToolStripButton();
			this.ToolStripButtonShowClosed = new System.Windows.Forms.ToolStripButton();
			this.ToolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.ToolStripButtonPause = new System.Windows.Forms.ToolStripButton();
			this.TimerUpdate = new System.Windows.Forms.Timer(this.components);
			this.StatusStripMain.SuspendLayout();
			this.ToolStripContainerMain.ContentPanel.SuspendLayout();
			this.ToolStripContainerMain.TopToolStripPanel.SuspendLayout();
			this.ToolStripContainerMain.SuspendLayout();
			this.TableLayoutPanel1.SuspendLayout();
			this.GroupBox2.SuspendLayout();
			this.ToolStripContainer2.ContentPanel.SuspendLayout();
			this.ToolStripContainer2.TopToolStripPanel.SuspendLayout();
			this.ToolStripContainer2.SuspendLayout();
			this.StatusStripIoRequestsLegend.SuspendLayout();
			this.GroupBox1.SuspendLayout();
			this.ToolStripContainer1.ContentPanel.SuspendLayout();
			this.ToolStripContainer1.TopToolStripPanel.SuspendLayout();
			this.ToolStripContainer1.SuspendLayout();
			this.StatusStripProviderIoLegend.SuspendLayout();
			this.ToolStripDrive.SuspendLayout();
			this.ToolStripServiceLog.SuspendLayout();
			this.ToolStripDebug.SuspendLayout();
			this.ToolStripShow.SuspendLayout();
			this.SuspendLayout();
			//
			//ListViewThreads
			//
			this.ListViewThreads.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.ColumnHeaderIcon,
				this.ColumnHeaderId,
				this.ColumnHeaderType,
				this.ColumnHeaderDuration,
				this.ColumnHeaderChunk,
				this.ColumnHeaderOffset,
				this.ColumnHeaderLength,
				this.ColumnHeaderProgress,
				this.ColumnHeaderResponseTime,
				this.ColumnHeaderSpeed
			});
			this.ListViewThreads.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ListViewThreads.FullRowSelect = true;
			this.ListViewThreads.Location = new System.Drawing.Point(0, 0);
			this.ListViewThreads.Margin = new System.Windows.Forms.Padding(4);
			this.ListViewThreads.Name = "ListViewThreads";
			this.ListViewThreads.ShowItemToolTips = true;
			this.ListViewThreads.Size = new System.Drawing.Size(1328, 251);
			this.ListViewThreads.SmallImageList = this.ImageListSmall;
			this.ListViewThreads.Sorting = System.Windows.Forms.SortOrder.Descending;
			this.ListViewThreads.TabIndex = 0;
			this.ListViewThreads.UseCompatibleStateImageBehavior = false;
			this.ListViewThreads.View = System.Windows.Forms.View.Details;
			//
			//ColumnHeaderIcon
			//
			this.ColumnHeaderIcon.Text = "";
			this.ColumnHeaderIcon.Width = 20;
			//
			//ColumnHeaderId
			//
			this.ColumnHeaderId.Text = "ID";
			//
			//ColumnHeaderType
			//
			this.ColumnHeaderType.Text = "Type";
			this.ColumnHeaderType.Width = 100;
			//
			//ColumnHeaderDuration
			//
			this.ColumnHeaderDuration.Text = "Duration";
			this.ColumnHeaderDuration.Width = 100;
			//
			//ColumnHeaderChunk
			//
			this.ColumnHeaderChunk.Text = "Chunk";
			this.ColumnHeaderChunk.Width = 100;
			//
			//ColumnHeaderOffset
			//
			this.ColumnHeaderOffset.Text = "Offset";
			this.ColumnHeaderOffset.Width = 100;
			//
			//ColumnHeaderLength
			//
			this.ColumnHeaderLength.Text = "Length";
			this.ColumnHeaderLength.Width = 100;
			//
			//ColumnHeaderProgress
			//
			this.ColumnHeaderProgress.Text = "Progress";
			this.ColumnHeaderProgress.Width = 110;
			//
			//ColumnHeaderResponseTime
			//
			this.ColumnHeaderResponseTime.Text = "Response time";
			this.ColumnHeaderResponseTime.Width = 100;
			//
			//ColumnHeaderSpeed
			//
			this.ColumnHeaderSpeed.Text = "Speed";
			this.ColumnHeaderSpeed.Width = 100;
			//
			//ImageListSmall
			//
			this.ImageListSmall.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("ImageListSmall.ImageStream");
			this.ImageListSmall.TransparentColor = System.Drawing.Color.Transparent;
			this.ImageListSmall.Images.SetKeyName(0, "close");
			this.ImageListSmall.Images.SetKeyName(1, "down");
			this.ImageListSmall.Images.SetKeyName(2, "forward");
			this.ImageListSmall.Images.SetKeyName(3, "up");
			this.ImageListSmall.Images.SetKeyName(4, "close_gray");
			this.ImageListSmall.Images.SetKeyName(5, "check");
			//
			//StatusStripMain
			//
			this.StatusStripMain.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.StatusStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.ToolStripProgressBarChunk,
				this.ToolStripStatusLabelChunkInfo
			});
			this.StatusStripMain.Location = new System.Drawing.Point(0, 668);
			this.StatusStripMain.Name = "StatusStripMain";
			this.StatusStripMain.Padding = new System.Windows.Forms.Padding(1, 0, 19, 0);
			this.StatusStripMain.Size = new System.Drawing.Size(1344, 22);
			this.StatusStripMain.TabIndex = 1;
			this.StatusStripMain.Text = "StatusStrip1";
			//
			//ToolStripProgressBarChunk
			//
			this.ToolStripProgressBarChunk.Name = "ToolStripProgressBarChunk";
			this.ToolStripProgressBarChunk.Size = new System.Drawing.Size(133, 20);
			this.ToolStripProgressBarChunk.Visible = false;
			//
			//ToolStripStatusLabelChunkInfo
			//
			this.ToolStripStatusLabelChunkInfo.AutoToolTip = true;
			this.ToolStripStatusLabelChunkInfo.Name = "ToolStripStatusLabelChunkInfo";
			this.ToolStripStatusLabelChunkInfo.Size = new System.Drawing.Size(1324, 17);
			this.ToolStripStatusLabelChunkInfo.Spring = true;
			this.ToolStripStatusLabelChunkInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ToolStripStatusLabelChunkInfo.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
			this.ToolStripStatusLabelChunkInfo.Visible = false;
			//
			//ToolStripContainerMain
			//
			//
			//ToolStripContainerMain.ContentPanel
			//
			this.ToolStripContainerMain.ContentPanel.Controls.Add(this.TableLayoutPanel1);
			this.ToolStripContainerMain.ContentPanel.Margin = new System.Windows.Forms.Padding(4);
			this.ToolStripContainerMain.ContentPanel.Size = new System.Drawing.Size(1344, 613);
			this.ToolStripContainerMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ToolStripContainerMain.Location = new System.Drawing.Point(0, 0);
			this.ToolStripContainerMain.Margin = new System.Windows.Forms.Padding(4);
			this.ToolStripContainerMain.Name = "ToolStripContainerMain";
			this.ToolStripContainerMain.Size = new System.Drawing.Size(1344, 668);
			this.ToolStripContainerMain.TabIndex = 2;
			this.ToolStripContainerMain.Text = "ToolStripContainer1";
			//
			//ToolStripContainerMain.TopToolStripPanel
			//
			this.ToolStripContainerMain.TopToolStripPanel.Controls.Add(this.ToolStripDrive);
			this.ToolStripContainerMain.TopToolStripPanel.Controls.Add(this.ToolStripServiceLog);
			this.ToolStripContainerMain.TopToolStripPanel.Controls.Add(this.ToolStripDebug);
			this.ToolStripContainerMain.TopToolStripPanel.Controls.Add(this.ToolStripShow);
			//
			//TableLayoutPanel1
			//
			this.TableLayoutPanel1.ColumnCount = 1;
			this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
			this.TableLayoutPanel1.Controls.Add(this.GroupBox2, 0, 1);
			this.TableLayoutPanel1.Controls.Add(this.GroupBox1, 0, 0);
			this.TableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.TableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.TableLayoutPanel1.Margin = new System.Windows.Forms.Padding(4);
			this.TableLayoutPanel1.Name = "TableLayoutPanel1";
			this.TableLayoutPanel1.RowCount = 2;
			this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50f));
			this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50f));
			this.TableLayoutPanel1.Size = new System.Drawing.Size(1344, 613);
			this.TableLayoutPanel1.TabIndex = 2;
			//
			//GroupBox2
			//
			this.GroupBox2.Controls.Add(this.ToolStripContainer2);
			this.GroupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.GroupBox2.Location = new System.Drawing.Point(4, 310);
			this.GroupBox2.Margin = new System.Windows.Forms.Padding(4);
			this.GroupBox2.Name = "GroupBox2";
			this.GroupBox2.Padding = new System.Windows.Forms.Padding(4);
			this.GroupBox2.Size = new System.Drawing.Size(1336, 299);
			this.GroupBox2.TabIndex = 0;
			this.GroupBox2.TabStop = false;
			this.GroupBox2.Text = "Provider I/O";
			//
			//ToolStripContainer2
			//
			//
			//ToolStripContainer2.ContentPanel
			//
			this.ToolStripContainer2.ContentPanel.Controls.Add(this.ListViewThreads);
			this.ToolStripContainer2.ContentPanel.Margin = new System.Windows.Forms.Padding(4);
			this.ToolStripContainer2.ContentPanel.Size = new System.Drawing.Size(1328, 251);
			this.ToolStripContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ToolStripContainer2.Location = new System.Drawing.Point(4, 19);
			this.ToolStripContainer2.Margin = new System.Windows.Forms.Padding(4);
			this.ToolStripContainer2.Name = "ToolStripContainer2";
			this.ToolStripContainer2.Size = new System.Drawing.Size(1328, 276);
			this.ToolStripContainer2.TabIndex = 1;
			this.ToolStripContainer2.Text = "ToolStripContainer2";
			//
			//ToolStripContainer2.TopToolStripPanel
			//
			this.ToolStripContainer2.TopToolStripPanel.Controls.Add(this.StatusStripIoRequestsLegend);
			//
			//StatusStripIoRequestsLegend
			//
			this.StatusStripIoRequestsLegend.Dock = System.Windows.Forms.DockStyle.None;
			this.StatusStripIoRequestsLegend.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.StatusStripIoRequestsLegend.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.ToolStripStatusLabel1,
				this.ToolStripStatusLabel2,
				this.ToolStripStatusLabel3,
				this.ToolStripStatusLabel4
			});
			this.StatusStripIoRequestsLegend.Location = new System.Drawing.Point(0, 0);
			this.StatusStripIoRequestsLegend.Name = "StatusStripIoRequestsLegend";
			this.StatusStripIoRequestsLegend.ShowItemToolTips = true;
			this.StatusStripIoRequestsLegend.Size = new System.Drawing.Size(1328, 25);
			this.StatusStripIoRequestsLegend.SizingGrip = false;
			this.StatusStripIoRequestsLegend.TabIndex = 0;
			//
			//ToolStripStatusLabel1
			//
			this.ToolStripStatusLabel1.Image = (Image)resources.GetObject("ToolStripStatusLabel1.Image");
			this.ToolStripStatusLabel1.ImageScaling = ToolStripItemImageScaling.None;
			this.ToolStripStatusLabel1.Margin = new System.Windows.Forms.Padding(5, 3, 15, 2);
			this.ToolStripStatusLabel1.Name = "ToolStripStatusLabel1";
			this.ToolStripStatusLabel1.Size = new System.Drawing.Size(49, 20);
			this.ToolStripStatusLabel1.Text = "Error";
			this.ToolStripStatusLabel1.ToolTipText = "An error occurred writing data to the provider, " + Constants.vbCrLf + "or reading data from the provider.";
			//
			//ToolStripStatusLabel2
			//
			this.ToolStripStatusLabel2.Image = (Image)global::CloudDriveUI.Properties.Resources2.DarkOrange;
			this.ToolStripStatusLabel2.ImageScaling = ToolStripItemImageScaling.None;
			this.ToolStripStatusLabel2.Margin = new System.Windows.Forms.Padding(0, 3, 15, 2);
			this.ToolStripStatusLabel2.Name = "ToolStripStatusLabel2";
			this.ToolStripStatusLabel2.Size = new System.Drawing.Size(51, 20);
			this.ToolStripStatusLabel2.Text = "Retry";
			this.ToolStripStatusLabel2.ToolTipText = "This is a retry operation due to a previous error.";
			//
			//ToolStripStatusLabel3
			//
			this.ToolStripStatusLabel3.Image = (Image)global::CloudDriveUI.Properties.Resources2.DarkCyan;
			this.ToolStripStatusLabel3.ImageScaling = ToolStripItemImageScaling.None;
			this.ToolStripStatusLabel3.Margin = new System.Windows.Forms.Padding(0, 3, 15, 2);
			this.ToolStripStatusLabel3.Name = "ToolStripStatusLabel3";
			this.ToolStripStatusLabel3.Size = new System.Drawing.Size(71, 20);
			this.ToolStripStatusLabel3.Text = "Prefetch";
			this.ToolStripStatusLabel3.ToolTipText = "Data is being read in and cached from the provider " + Constants.vbCrLf + "in anticipation of a furure read request.";
			//
			//ToolStripStatusLabel4
			//
			this.ToolStripStatusLabel4.Image = (Image)global::CloudDriveUI.Properties.Resources2.Green;
			this.ToolStripStatusLabel4.ImageScaling = ToolStripItemImageScaling.None;
			this.ToolStripStatusLabel4.Name = "ToolStripStatusLabel4";
			this.ToolStripStatusLabel4.Size = new System.Drawing.Size(132, 20);
			this.ToolStripStatusLabel4.Text = "Write Verification";
			this.ToolStripStatusLabel4.ToolTipText = "Previously written data is being read back, to verify " + Constants.vbCrLf + "its integrity.";
			//
			//GroupBox1
			//
			this.GroupBox1.Controls.Add(this.ToolStripContainer1);
			this.GroupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.GroupBox1.Location = new System.Drawing.Point(4, 4);
			this.GroupBox1.Margin = new System.Windows.Forms.Padding(4);
			this.GroupBox1.Name = "GroupBox1";
			this.GroupBox1.Padding = new System.Windows.Forms.Padding(4);
			this.GroupBox1.Size = new System.Drawing.Size(1336, 298);
			this.GroupBox1.TabIndex = 0;
			this.GroupBox1.TabStop = false;
			this.GroupBox1.Text = "I/O Requests";
			//
			//ToolStripContainer1
			//
			//
			//ToolStripContainer1.ContentPanel
			//
			this.ToolStripContainer1.ContentPanel.Controls.Add(this.TreeViewIoRequests);
			this.ToolStripContainer1.ContentPanel.Margin = new System.Windows.Forms.Padding(4);
			this.ToolStripContainer1.ContentPanel.Size = new System.Drawing.Size(1328, 250);
			this.ToolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ToolStripContainer1.Location = new System.Drawing.Point(4, 19);
			this.ToolStripContainer1.Margin = new System.Windows.Forms.Padding(4);
			this.ToolStripContainer1.Name = "ToolStripContainer1";
			this.ToolStripContainer1.Size = new System.Drawing.Size(1328, 275);
			this.ToolStripContainer1.TabIndex = 1;
			this.ToolStripContainer1.Text = "ToolStripContainer1";
			//
			//ToolStripContainer1.TopToolStripPanel
			//
			this.ToolStripContainer1.TopToolStripPanel.Controls.Add(this.StatusStripProviderIoLegend);
			//
			//TreeViewIoRequests
			//
			this.TreeViewIoRequests.Dock = System.Windows.Forms.DockStyle.Fill;
			this.TreeViewIoRequests.ImageIndex = 0;
			this.TreeViewIoRequests.ImageList = this.ImageListSmall;
			this.TreeViewIoRequests.Location = new System.Drawing.Point(0, 0);
			this.TreeViewIoRequests.Margin = new System.Windows.Forms.Padding(4);
			this.TreeViewIoRequests.Name = "TreeViewIoRequests";
			this.TreeViewIoRequests.SelectedImageIndex = 0;
			this.TreeViewIoRequests.ShowNodeToolTips = true;
			this.TreeViewIoRequests.ShowPlusMinus = false;
			this.TreeViewIoRequests.Size = new System.Drawing.Size(1328, 250);
			this.TreeViewIoRequests.TabIndex = 0;
			//
			//StatusStripProviderIoLegend
			//
			this.StatusStripProviderIoLegend.Dock = System.Windows.Forms.DockStyle.None;
			this.StatusStripProviderIoLegend.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.StatusStripProviderIoLegend.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.ToolStripStatusLabel6,
				this.ToolStripStatusLabel7,
				this.ToolStripStatusLabel5,
				this.ToolStripStatusLabel8,
				this.ToolStripStatusLabel9
			});
			this.StatusStripProviderIoLegend.Location = new System.Drawing.Point(0, 0);
			this.StatusStripProviderIoLegend.Name = "StatusStripProviderIoLegend";
			this.StatusStripProviderIoLegend.ShowItemToolTips = true;
			this.StatusStripProviderIoLegend.Size = new System.Drawing.Size(1328, 25);
			this.StatusStripProviderIoLegend.SizingGrip = false;
			this.StatusStripProviderIoLegend.TabIndex = 0;
			//
			//ToolStripStatusLabel6
			//
			this.ToolStripStatusLabel6.Image = (Image)global::CloudDriveUI.Properties.Resources2.DarkOrange;
			this.ToolStripStatusLabel6.ImageScaling = ToolStripItemImageScaling.None;
			this.ToolStripStatusLabel6.Margin = new System.Windows.Forms.Padding(5, 3, 15, 2);
			this.ToolStripStatusLabel6.Name = "ToolStripStatusLabel6";
			this.ToolStripStatusLabel6.Size = new System.Drawing.Size(51, 20);
			this.ToolStripStatusLabel6.Text = "Retry";
			this.ToolStripStatusLabel6.ToolTipText = "This is a retry operation due to a previous error.";
			//
			//ToolStripStatusLabel7
			//
			this.ToolStripStatusLabel7.Image = (Image)global::CloudDriveUI.Properties.Resources2.DarkCyan;
			this.ToolStripStatusLabel7.ImageScaling = ToolStripItemImageScaling.None;
			this.ToolStripStatusLabel7.Margin = new System.Windows.Forms.Padding(0, 3, 15, 2);
			this.ToolStripStatusLabel7.Name = "ToolStripStatusLabel7";
			this.ToolStripStatusLabel7.Size = new System.Drawing.Size(71, 20);
			this.ToolStripStatusLabel7.Text = "Prefetch";
			this.ToolStripStatusLabel7.ToolTipText = "Data is being read in and cached from the provider " + Constants.vbCrLf + "in anticipation of a furure read request.";
			//
			//ToolStripStatusLabel5
			//
			this.ToolStripStatusLabel5.Image = (Image)global::CloudDriveUI.Properties.Resources2.Green;
			this.ToolStripStatusLabel5.ImageScaling = ToolStripItemImageScaling.None;
			this.ToolStripStatusLabel5.Margin = new System.Windows.Forms.Padding(0, 3, 15, 2);
			this.ToolStripStatusLabel5.Name = "ToolStripStatusLabel5";
			this.ToolStripStatusLabel5.Size = new System.Drawing.Size(132, 20);
			this.ToolStripStatusLabel5.Text = "Write Verification";
			this.ToolStripStatusLabel5.ToolTipText = "Previously written data is being read back, to verify " + Constants.vbCrLf + "its integrity.";
			//
			//ToolStripStatusLabel8
			//
			this.ToolStripStatusLabel8.Image = (Image)global::CloudDriveUI.Properties.Resources2.Blue;
			this.ToolStripStatusLabel8.ImageScaling = ToolStripItemImageScaling.None;
			this.ToolStripStatusLabel8.Margin = new System.Windows.Forms.Padding(0, 3, 15, 2);
			this.ToolStripStatusLabel8.Name = "ToolStripStatusLabel8";
			this.ToolStripStatusLabel8.Size = new System.Drawing.Size(57, 20);
			this.ToolStripStatusLabel8.Text = "Cache";
			this.ToolStripStatusLabel8.ToolTipText = "This request has been assisted by the chunk cache.";
			//
			//ToolStripStatusLabel9
			//
			this.ToolStripStatusLabel9.Image = (Image)global::CloudDriveUI.Properties.Resources2.DarkMagenta;
			this.ToolStripStatusLabel9.ImageScaling = ToolStripItemImageScaling.None;
			this.ToolStripStatusLabel9.Name = "ToolStripStatusLabel9";
			this.ToolStripStatusLabel9.Size = new System.Drawing.Size(98, 20);
			this.ToolStripStatusLabel9.Text = "Short Circuit";
			this.ToolStripStatusLabel9.ToolTipText = resources.GetString("ToolStripStatusLabel9.ToolTipText");
			//
			//ToolStripDrive
			//
			this.ToolStripDrive.Dock = System.Windows.Forms.DockStyle.None;
			this.ToolStripDrive.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.ToolStripDrive.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.ToolStripLabel1,
				this.ToolStripComboBoxCloudDrive,
				this.ToolStripButtonDriveDetails,
				this.ToolStripButtonWritingEnabled
			});
			this.ToolStripDrive.Location = new System.Drawing.Point(3, 27);
			this.ToolStripDrive.Name = "ToolStripDrive";
			this.ToolStripDrive.Size = new System.Drawing.Size(544, 28);
			this.ToolStripDrive.TabIndex = 0;
			//
			//ToolStripLabel1
			//
			this.ToolStripLabel1.Image = (Image)global::CloudDriveUI.Properties.Resources2.realvista_computergadgets_sata_hard_disk_16;
			this.ToolStripLabel1.ImageScaling = ToolStripItemImageScaling.None;
			this.ToolStripLabel1.Name = "ToolStripLabel1";
			this.ToolStripLabel1.Size = new System.Drawing.Size(104, 25);
			this.ToolStripLabel1.Text = "Cloud drive:";
			//
			//ToolStripComboBoxCloudDrive
			//
			this.ToolStripComboBoxCloudDrive.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ToolStripComboBoxCloudDrive.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.ToolStripComboBoxCloudDrive.Name = "ToolStripComboBoxCloudDrive";
			this.ToolStripComboBoxCloudDrive.Size = new System.Drawing.Size(200, 28);
			//
			//ToolStripButtonDriveDetails
			//
			this.ToolStripButtonDriveDetails.Image = (Image)global::CloudDriveUI.Properties.Resources2.realvista_general_info_16;
			this.ToolStripButtonDriveDetails.ImageScaling = ToolStripItemImageScaling.None;
			this.ToolStripButtonDriveDetails.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.ToolStripButtonDriveDetails.Name = "ToolStripButtonDriveDetails";
			this.ToolStripButtonDriveDetails.Size = new System.Drawing.Size(84, 25);
			this.ToolStripButtonDriveDetails.Text = "Details...";
			//
			//ToolStripButtonWritingEnabled
			//
			this.ToolStripButtonWritingEnabled.Image = (Image)global::CloudDriveUI.Properties.Resources2.checkbox_16xLG;
			this.ToolStripButtonWritingEnabled.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.ToolStripButtonWritingEnabled.Name = "ToolStripButtonWritingEnabled";
			this.ToolStripButtonWritingEnabled.Size = new System.Drawing.Size(140, 25);
			this.ToolStripButtonWritingEnabled.Text = "Writing enabled";
			this.ToolStripButtonWritingEnabled.ToolTipText = "Is writing to the provider enabled for this cloud drive?";
			//
			//ToolStripServiceLog
			//
			this.ToolStripServiceLog.Dock = System.Windows.Forms.DockStyle.None;
			this.ToolStripServiceLog.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.ToolStripServiceLog.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.ToolStripButtonShowLog
			});
			this.ToolStripServiceLog.Location = new System.Drawing.Point(393, 0);
			this.ToolStripServiceLog.Name = "ToolStripServiceLog";
			this.ToolStripServiceLog.Size = new System.Drawing.Size(127, 27);
			this.ToolStripServiceLog.TabIndex = 1;
			//
			//ToolStripButtonShowLog
			//
			this.ToolStripButtonShowLog.Image = (Image)global::CloudDriveUI.Properties.Resources2.realvista_general_window_16;
			this.ToolStripButtonShowLog.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.ToolStripButtonShowLog.Name = "ToolStripButtonShowLog";
			this.ToolStripButtonShowLog.Size = new System.Drawing.Size(115, 24);
			this.ToolStripButtonShowLog.Text = "Service log...";
			//
			//ToolStripDebug
			//
			this.ToolStripDebug.Dock = System.Windows.Forms.DockStyle.None;
			this.ToolStripDebug.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.ToolStripDebug.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.ToolStripDropDownButtonPauseWriting,
				this.ToolStripDropDownButtonOptimizations,
				this.ToolStripDropDownButtonSimulate
			});
			this.ToolStripDebug.Location = new System.Drawing.Point(520, 0);
			this.ToolStripDebug.Name = "ToolStripDebug";
			this.ToolStripDebug.Size = new System.Drawing.Size(379, 27);
			this.ToolStripDebug.TabIndex = 4;
			//
			//ToolStripDropDownButtonPauseWriting
			//
			this.ToolStripDropDownButtonPauseWriting.DisplayStyle = ToolStripItemDisplayStyle.Text;
			this.ToolStripDropDownButtonPauseWriting.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.AnyErrorToolStripMenuItem,
				this.SecurityErrorToolStripMenuItem,
				this.HTTPCodeToolStripMenuItem,
				this.VerificationErrorToolStripMenuItem
			});
			this.ToolStripDropDownButtonPauseWriting.Image = (Image)resources.GetObject("ToolStripDropDownButtonPauseWriting.Image");
			this.ToolStripDropDownButtonPauseWriting.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.ToolStripDropDownButtonPauseWriting.Name = "ToolStripDropDownButtonPauseWriting";
			this.ToolStripDropDownButtonPauseWriting.Size = new System.Drawing.Size(131, 24);
			this.ToolStripDropDownButtonPauseWriting.Text = "Pause writing on";
			//
			//AnyErrorToolStripMenuItem
			//
			this.AnyErrorToolStripMenuItem.CheckOnClick = true;
			this.AnyErrorToolStripMenuItem.Image = global::CloudDriveUI.Properties.Resources2.critical_gray_16;
			this.AnyErrorToolStripMenuItem.Name = "AnyErrorToolStripMenuItem";
			this.AnyErrorToolStripMenuItem.Size = new System.Drawing.Size(234, 26);
			this.AnyErrorToolStripMenuItem.Text = "Any error";
			//
			//SecurityErrorToolStripMenuItem
			//
			this.SecurityErrorToolStripMenuItem.CheckOnClick = true;
			this.SecurityErrorToolStripMenuItem.Image = global::CloudDriveUI.Properties.Resources2.LoginStatus_6033;
			this.SecurityErrorToolStripMenuItem.Name = "SecurityErrorToolStripMenuItem";
			this.SecurityErrorToolStripMenuItem.Size = new System.Drawing.Size(234, 26);
			this.SecurityErrorToolStripMenuItem.Text = "Security error";
			//
			//HTTPCodeToolStripMenuItem
			//
			this.HTTPCodeToolStripMenuItem.Image = global::CloudDriveUI.Properties.Resources2.WebServer_16;
			this.HTTPCodeToolStripMenuItem.Name = "HTTPCodeToolStripMenuItem";
			this.HTTPCodeToolStripMenuItem.Size = new System.Drawing.Size(234, 26);
			this.HTTPCodeToolStripMenuItem.Text = "HTTP code...";
			//
			//VerificationErrorToolStripMenuItem
			//
			this.VerificationErrorToolStripMenuItem.CheckOnClick = true;
			this.VerificationErrorToolStripMenuItem.Image = global::CloudDriveUI.Properties.Resources2.Workflow_16xLG;
			this.VerificationErrorToolStripMenuItem.Name = "VerificationErrorToolStripMenuItem";
			this.VerificationErrorToolStripMenuItem.Size = new System.Drawing.Size(234, 26);
			this.VerificationErrorToolStripMenuItem.Text = "Write verification error";
			//
			//ToolStripDropDownButtonOptimizations
			//
			this.ToolStripDropDownButtonOptimizations.DisplayStyle = ToolStripItemDisplayStyle.Text;
			this.ToolStripDropDownButtonOptimizations.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.HandleCachingToolStripMenuItem,
				this.RAMCacheToolStripMenuItem,
				this.ShortCircuitingToolStripMenuItem,
				this.WriteThreadBoostingToolStripMenuItem,
				this.KernelReadBufferingToolStripMenuItem,
				this.WritePrebufferingToolStripMenuItem
			});
			this.ToolStripDropDownButtonOptimizations.Image = (Image)resources.GetObject("ToolStripDropDownButtonOptimizations.Image");
			this.ToolStripDropDownButtonOptimizations.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.ToolStripDropDownButtonOptimizations.Name = "ToolStripDropDownButtonOptimizations";
			this.ToolStripDropDownButtonOptimizations.Size = new System.Drawing.Size(116, 24);
			this.ToolStripDropDownButtonOptimizations.Text = "Optimizations";
			//
			//HandleCachingToolStripMenuItem
			//
			this.HandleCachingToolStripMenuItem.CheckOnClick = true;
			this.HandleCachingToolStripMenuItem.Name = "HandleCachingToolStripMenuItem";
			this.HandleCachingToolStripMenuItem.Size = new System.Drawing.Size(230, 26);
			this.HandleCachingToolStripMenuItem.Text = "Handle caching";
			//
			//RAMCacheToolStripMenuItem
			//
			this.RAMCacheToolStripMenuItem.CheckOnClick = true;
			this.RAMCacheToolStripMenuItem.Name = "RAMCacheToolStripMenuItem";
			this.RAMCacheToolStripMenuItem.Size = new System.Drawing.Size(230, 26);
			this.RAMCacheToolStripMenuItem.Text = "RAM cache";
			//
			//ShortCircuitingToolStripMenuItem
			//
			this.ShortCircuitingToolStripMenuItem.CheckOnClick = true;
			this.ShortCircuitingToolStripMenuItem.Name = "ShortCircuitingToolStripMenuItem";
			this.ShortCircuitingToolStripMenuItem.Size = new System.Drawing.Size(230, 26);
			this.ShortCircuitingToolStripMenuItem.Text = "Short circuiting";
			//
			//WriteThreadBoostingToolStripMenuItem
			//
			this.WriteThreadBoostingToolStripMenuItem.CheckOnClick = true;
			this.WriteThreadBoostingToolStripMenuItem.Name = "WriteThreadBoostingToolStripMenuItem";
			this.WriteThreadBoostingToolStripMenuItem.Size = new System.Drawing.Size(230, 26);
			this.WriteThreadBoostingToolStripMenuItem.Text = "Write thread boosting";
			//
			//KernelReadBufferingToolStripMenuItem
			//
			this.KernelReadBufferingToolStripMenuItem.CheckOnClick = true;
			this.KernelReadBufferingToolStripMenuItem.Name = "KernelReadBufferingToolStripMenuItem";
			this.KernelReadBufferingToolStripMenuItem.Size = new System.Drawing.Size(230, 26);
			this.KernelReadBufferingToolStripMenuItem.Text = "Kernel read buffering";
			//
			//WritePrebufferingToolStripMenuItem
			//
			this.WritePrebufferingToolStripMenuItem.CheckOnClick = true;
			this.WritePrebufferingToolStripMenuItem.Name = "WritePrebufferingToolStripMenuItem";
			this.WritePrebufferingToolStripMenuItem.Size = new System.Drawing.Size(230, 26);
			this.WritePrebufferingToolStripMenuItem.Text = "Write pre-buffering";
			//
			//ToolStripDropDownButtonSimulate
			//
			this.ToolStripDropDownButtonSimulate.DisplayStyle = ToolStripItemDisplayStyle.Text;
			this.ToolStripDropDownButtonSimulate.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.SimulateReadErrorsToolStripMenuItem,
				this.SimulateWriteErrorsToolStripMenuItem,
				this.ToolStripMenuItem2,
				this.SimulateReadFailuresToolStripMenuItem,
				this.SimulateWriteFailuresToolStripMenuItem,
				this.ToolStripMenuItem1,
				this.SimulateReadTimeoutsToolStripMenuItem,
				this.SimulateReadLockupsToolStripMenuItem,
				this.SimulateWriteTimeoutsToolStripMenuItem,
				this.ToolStripMenuItem4,
				this.SimulateSecurityErrorsToolStripMenuItem,
				this.ToolStripMenuItem3,
				this.SimulateErrorsWhileMountingToolStripMenuItem
			});
			this.ToolStripDropDownButtonSimulate.Image = (Image)resources.GetObject("ToolStripDropDownButtonSimulate.Image");
			this.ToolStripDropDownButtonSimulate.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.ToolStripDropDownButtonSimulate.Name = "ToolStripDropDownButtonSimulate";
			this.ToolStripDropDownButtonSimulate.Size = new System.Drawing.Size(81, 24);
			this.ToolStripDropDownButtonSimulate.Text = "Simulate";
			//
			//SimulateReadErrorsToolStripMenuItem
			//
			this.SimulateReadErrorsToolStripMenuItem.CheckOnClick = true;
			this.SimulateReadErrorsToolStripMenuItem.Name = "SimulateReadErrorsToolStripMenuItem";
			this.SimulateReadErrorsToolStripMenuItem.Size = new System.Drawing.Size(325, 26);
			this.SimulateReadErrorsToolStripMenuItem.Text = "Simulate read errors";
			//
			//SimulateWriteErrorsToolStripMenuItem
			//
			this.SimulateWriteErrorsToolStripMenuItem.CheckOnClick = true;
			this.SimulateWriteErrorsToolStripMenuItem.Name = "SimulateWriteErrorsToolStripMenuItem";
			this.SimulateWriteErrorsToolStripMenuItem.Size = new System.Drawing.Size(325, 26);
			this.SimulateWriteErrorsToolStripMenuItem.Text = "Simulate write errors";
			//
			//ToolStripMenuItem2
			//
			this.ToolStripMenuItem2.Name = "ToolStripMenuItem2";
			this.ToolStripMenuItem2.Size = new System.Drawing.Size(322, 6);
			//
			//SimulateReadFailuresToolStripMenuItem
			//
			this.SimulateReadFailuresToolStripMenuItem.CheckOnClick = true;
			this.SimulateReadFailuresToolStripMenuItem.Name = "SimulateReadFailuresToolStripMenuItem";
			this.SimulateReadFailuresToolStripMenuItem.Size = new System.Drawing.Size(325, 26);
			this.SimulateReadFailuresToolStripMenuItem.Text = "Simulate read failures (!)";
			//
			//SimulateWriteFailuresToolStripMenuItem
			//
			this.SimulateWriteFailuresToolStripMenuItem.CheckOnClick = true;
			this.SimulateWriteFailuresToolStripMenuItem.Name = "SimulateWriteFailuresToolStripMenuItem";
			this.SimulateWriteFailuresToolStripMenuItem.Size = new System.Drawing.Size(325, 26);
			this.SimulateWriteFailuresToolStripMenuItem.Text = "Simulate write failures";
			//
			//ToolStripMenuItem1
			//
			this.ToolStripMenuItem1.Name = "ToolStripMenuItem1";
			this.ToolStripMenuItem1.Size = new System.Drawing.Size(322, 6);
			//
			//SimulateReadTimeoutsToolStripMenuItem
			//
			this.SimulateReadTimeoutsToolStripMenuItem.CheckOnClick = true;
			this.SimulateReadTimeoutsToolStripMenuItem.Name = "SimulateReadTimeoutsToolStripMenuItem";
			this.SimulateReadTimeoutsToolStripMenuItem.Size = new System.Drawing.Size(325, 26);
			this.SimulateReadTimeoutsToolStripMenuItem.Text = "Simulate read timeouts (!)";
			//
			//SimulateReadLockupsToolStripMenuItem
			//
			this.SimulateReadLockupsToolStripMenuItem.CheckOnClick = true;
			this.SimulateReadLockupsToolStripMenuItem.Name = "SimulateReadLockupsToolStripMenuItem";
			this.SimulateReadLockupsToolStripMenuItem.Size = new System.Drawing.Size(325, 26);
			this.SimulateReadLockupsToolStripMenuItem.Text = "Simulate read lockups (!)";
			//
			//SimulateWriteTimeoutsToolStripMenuItem
			//
			this.SimulateWriteTimeoutsToolStripMenuItem.CheckOnClick = true;
			this.SimulateWriteTimeoutsToolStripMenuItem.Name = "SimulateWriteTimeoutsToolStripMenuItem";
			this.SimulateWriteTimeoutsToolStripMenuItem.Size = new System.Drawing.Size(325, 26);
			this.SimulateWriteTimeoutsToolStripMenuItem.Text = "Simulate write timeouts";
			//
			//ToolStripMenuItem4
			//
			this.ToolStripMenuItem4.Name = "ToolStripMenuItem4";
			this.ToolStripMenuItem4.Size = new System.Drawing.Size(322, 6);
			//
			//SimulateSecurityErrorsToolStripMenuItem
			//
			this.SimulateSecurityErrorsToolStripMenuItem.CheckOnClick = true;
			this.SimulateSecurityErrorsToolStripMenuItem.Name = "SimulateSecurityErrorsToolStripMenuItem";
			this.SimulateSecurityErrorsToolStripMenuItem.Size = new System.Drawing.Size(325, 26);
			this.SimulateSecurityErrorsToolStripMenuItem.Text = "Simulate security errors";
			//
			//ToolStripMenuItem3
			//
			this.ToolStripMenuItem3.Name = "ToolStripMenuItem3";
			this.ToolStripMenuItem3.Size = new System.Drawing.Size(322, 6);
			//
			//SimulateErrorsWhileMountingToolStripMenuItem
			//
			this.SimulateErrorsWhileMountingToolStripMenuItem.CheckOnClick = true;
			this.SimulateErrorsWhileMountingToolStripMenuItem.Name = "SimulateErrorsWhileMountingToolStripMenuItem";
			this.SimulateErrorsWhileMountingToolStripMenuItem.Size = new System.Drawing.Size(325, 26);
			this.SimulateErrorsWhileMountingToolStripMenuItem.Text = "Include mounting in error simulation";
			//
			//ToolStripShow
			//
			this.ToolStripShow.Dock = System.Windows.Forms.DockStyle.None;
			this.ToolStripShow.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.ToolStripShow.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.ToolStripLabel3,
				this.ToolStripButtonReadPrefetch,
				this.ToolStripButtonDownload,
				this.ToolStripButtonUpload,
				this.ToolStripButtonShowClosed,
				this.ToolStripSeparator3,
				this.ToolStripButtonPause
			});
			this.ToolStripShow.Location = new System.Drawing.Point(3, 0);
			this.ToolStripShow.Name = "ToolStripShow";
			this.ToolStripShow.Size = new System.Drawing.Size(390, 27);
			this.ToolStripShow.TabIndex = 3;
			//
			//ToolStripLabel3
			//
			this.ToolStripLabel3.Name = "ToolStripLabel3";
			this.ToolStripLabel3.Size = new System.Drawing.Size(48, 24);
			this.ToolStripLabel3.Text = "Show:";
			//
			//ToolStripButtonReadPrefetch
			//
			this.ToolStripButtonReadPrefetch.Checked = true;
			this.ToolStripButtonReadPrefetch.CheckOnClick = true;
			this.ToolStripButtonReadPrefetch.CheckState = System.Windows.Forms.CheckState.Checked;
			this.ToolStripButtonReadPrefetch.Image = (Image)resources.GetObject("ToolStripButtonReadPrefetch.Image");
			this.ToolStripButtonReadPrefetch.ImageScaling = ToolStripItemImageScaling.None;
			this.ToolStripButtonReadPrefetch.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.ToolStripButtonReadPrefetch.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
			this.ToolStripButtonReadPrefetch.Name = "ToolStripButtonReadPrefetch";
			this.ToolStripButtonReadPrefetch.Size = new System.Drawing.Size(83, 24);
			this.ToolStripButtonReadPrefetch.Text = "&Prefetch";
			//
			//ToolStripButtonDownload
			//
			this.ToolStripButtonDownload.Checked = true;
			this.ToolStripButtonDownload.CheckOnClick = true;
			this.ToolStripButtonDownload.CheckState = System.Windows.Forms.CheckState.Checked;
			this.ToolStripButtonDownload.Image = (Image)global::CloudDriveUI.Properties.Resources2.realvista_general_down_16;
			this.ToolStripButtonDownload.ImageScaling = ToolStripItemImageScaling.None;
			this.ToolStripButtonDownload.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.ToolStripButtonDownload.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
			this.ToolStripButtonDownload.Name = "ToolStripButtonDownload";
			this.ToolStripButtonDownload.Size = new System.Drawing.Size(63, 24);
			this.ToolStripButtonDownload.Text = "&Read";
			//
			//ToolStripButtonUpload
			//
			this.ToolStripButtonUpload.Checked = true;
			this.ToolStripButtonUpload.CheckOnClick = true;
			this.ToolStripButtonUpload.CheckState = System.Windows.Forms.CheckState.Checked;
			this.ToolStripButtonUpload.Image = (Image)global::CloudDriveUI.Properties.Resources2.realvista_general_up_yellow_16;
			this.ToolStripButtonUpload.ImageScaling = ToolStripItemImageScaling.None;
			this.ToolStripButtonUpload.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.ToolStripButtonUpload.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
			this.ToolStripButtonUpload.Name = "ToolStripButtonUpload";
			this.ToolStripButtonUpload.Size = new System.Drawing.Size(65, 24);
			this.ToolStripButtonUpload.Text = "&Write";
			//
			//ToolStripButtonShowClosed
			//
			this.ToolStripButtonShowClosed.Checked = true;
			this.ToolStripButtonShowClosed.CheckOnClick = true;
			this.ToolStripButtonShowClosed.CheckState = System.Windows.Forms.CheckState.Checked;
			this.ToolStripButtonShowClosed.Image = (Image)global::CloudDriveUI.Properties.Resources2.realvista_general_close_gray_16;
			this.ToolStripButtonShowClosed.ImageScaling = ToolStripItemImageScaling.None;
			this.ToolStripButtonShowClosed.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.ToolStripButtonShowClosed.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
			this.ToolStripButtonShowClosed.Name = "ToolStripButtonShowClosed";
			this.ToolStripButtonShowClosed.Size = new System.Drawing.Size(74, 24);
			this.ToolStripButtonShowClosed.Text = "&Closed";
			//
			//ToolStripSeparator3
			//
			this.ToolStripSeparator3.Name = "ToolStripSeparator3";
			this.ToolStripSeparator3.Size = new System.Drawing.Size(6, 27);
			//
			//ToolStripButtonPause
			//
			this.ToolStripButtonPause.AutoToolTip = false;
			this.ToolStripButtonPause.CheckOnClick = true;
			this.ToolStripButtonPause.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.ToolStripButtonPause.Image = (Image)global::CloudDriveUI.Properties.Resources2.realvista_general_pause_16;
			this.ToolStripButtonPause.ImageScaling = ToolStripItemImageScaling.None;
			this.ToolStripButtonPause.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.ToolStripButtonPause.Name = "ToolStripButtonPause";
			this.ToolStripButtonPause.Size = new System.Drawing.Size(23, 24);
			this.ToolStripButtonPause.Text = "Pause";
			this.ToolStripButtonPause.ToolTipText = "Pause screen updates.";
			//
			//TimerUpdate
			//
			this.TimerUpdate.Enabled = true;
			this.TimerUpdate.Interval = 1000;
			//
			//IOThreads
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1344, 690);
			this.Controls.Add(this.ToolStripContainerMain);
			this.Controls.Add(this.StatusStripMain);
			this.DoubleBuffered = true;
			this.Icon = (Icon)resources.GetObject("$this.Icon");
			this.Margin = new System.Windows.Forms.Padding(4);
			this.MinimumSize = new System.Drawing.Size(527, 112);
			this.Name = "IOThreads";
			this.Text = "Technical Details";
			this.StatusStripMain.ResumeLayout(false);
			this.StatusStripMain.PerformLayout();
			this.ToolStripContainerMain.ContentPanel.ResumeLayout(false);
			this.ToolStripContainerMain.TopToolStripPanel.ResumeLayout(false);
			this.ToolStripContainerMain.TopToolStripPanel.PerformLayout();
			this.ToolStripContainerMain.ResumeLayout(false);
			this.ToolStripContainerMain.PerformLayout();
			this.TableLayoutPanel1.ResumeLayout(false);
			this.GroupBox2.ResumeLayout(false);
			this.ToolStripContainer2.ContentPanel.ResumeLayout(false);
			this.ToolStripContainer2.TopToolStripPanel.ResumeLayout(false);
			this.ToolStripContainer2.TopToolStripPanel.PerformLayout();
			this.ToolStripContainer2.ResumeLayout(false);
			this.ToolStripContainer2.PerformLayout();
			this.StatusStripIoRequestsLegend.ResumeLayout(false);
			this.StatusStripIoRequestsLegend.PerformLayout();
			this.GroupBox1.ResumeLayout(false);
			this.ToolStripContainer1.ContentPanel.ResumeLayout(false);
			this.ToolStripContainer1.TopToolStripPanel.ResumeLayout(false);
			this.ToolStripContainer1.TopToolStripPanel.PerformLayout();
			this.ToolStripContainer1.ResumeLayout(false);
			this.ToolStripContainer1.PerformLayout();
			this.StatusStripProviderIoLegend.ResumeLayout(false);
			this.StatusStripProviderIoLegend.PerformLayout();
			this.ToolStripDrive.ResumeLayout(false);
			this.ToolStripDrive.PerformLayout();
			this.ToolStripServiceLog.ResumeLayout(false);
			this.ToolStripServiceLog.PerformLayout();
			this.ToolStripDebug.ResumeLayout(false);
			this.ToolStripDebug.PerformLayout();
			this.ToolStripShow.ResumeLayout(false);
			this.ToolStripShow.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		internal CoveUtil.UI.WinForms.SmoothListView ListViewThreads {
			get { return _ListViewThreads; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = ListViewThreads_SelectedIndexChanged;
				if (_ListViewThreads != null) {
					_ListViewThreads.SelectedIndexChanged -= eventHandler;
				}
				_ListViewThreads = value;
				if (_ListViewThreads != null) {
					_ListViewThreads.SelectedIndexChanged += eventHandler;
				}
			}
		}
		private CoveUtil.UI.WinForms.SmoothListView _ListViewThreads;
		internal System.Windows.Forms.ColumnHeader ColumnHeaderIcon {
			get { return _ColumnHeaderIcon; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ColumnHeaderIcon = value; }
		}
		private System.Windows.Forms.ColumnHeader _ColumnHeaderIcon;
		internal System.Windows.Forms.ColumnHeader ColumnHeaderType {
			get { return _ColumnHeaderType; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ColumnHeaderType = value; }
		}
		private System.Windows.Forms.ColumnHeader _ColumnHeaderType;
		internal System.Windows.Forms.ColumnHeader ColumnHeaderDuration {
			get { return _ColumnHeaderDuration; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ColumnHeaderDuration = value; }
		}
		private System.Windows.Forms.ColumnHeader _ColumnHeaderDuration;
		internal System.Windows.Forms.ColumnHeader ColumnHeaderOffset {
			get { return _ColumnHeaderOffset; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ColumnHeaderOffset = value; }
		}
		private System.Windows.Forms.ColumnHeader _ColumnHeaderOffset;
		internal System.Windows.Forms.ColumnHeader ColumnHeaderLength {
			get { return _ColumnHeaderLength; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ColumnHeaderLength = value; }
		}
		private System.Windows.Forms.ColumnHeader _ColumnHeaderLength;
		internal System.Windows.Forms.ColumnHeader ColumnHeaderProgress {
			get { return _ColumnHeaderProgress; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ColumnHeaderProgress = value; }
		}
		private System.Windows.Forms.ColumnHeader _ColumnHeaderProgress;
		internal System.Windows.Forms.ColumnHeader ColumnHeaderResponseTime {
			get { return _ColumnHeaderResponseTime; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ColumnHeaderResponseTime = value; }
		}
		private System.Windows.Forms.ColumnHeader _ColumnHeaderResponseTime;
		internal System.Windows.Forms.ColumnHeader ColumnHeaderSpeed {
			get { return _ColumnHeaderSpeed; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ColumnHeaderSpeed = value; }
		}
		private System.Windows.Forms.ColumnHeader _ColumnHeaderSpeed;
		internal System.Windows.Forms.StatusStrip StatusStripMain {
			get { return _StatusStripMain; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _StatusStripMain = value; }
		}
		private System.Windows.Forms.StatusStrip _StatusStripMain;
		internal System.Windows.Forms.ToolStripContainer ToolStripContainerMain {
			get { return _ToolStripContainerMain; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripContainerMain = value; }
		}
		private System.Windows.Forms.ToolStripContainer _ToolStripContainerMain;
		internal System.Windows.Forms.ToolStrip ToolStripDrive {
			get { return _ToolStripDrive; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripDrive = value; }
		}
		private System.Windows.Forms.ToolStrip _ToolStripDrive;
		internal System.Windows.Forms.Timer TimerUpdate {
			get { return _TimerUpdate; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = TimerUpdate_Tick;
				if (_TimerUpdate != null) {
					_TimerUpdate.Tick -= eventHandler;
				}
				_TimerUpdate = value;
				if (_TimerUpdate != null) {
					_TimerUpdate.Tick += eventHandler;
				}
			}
		}
		private System.Windows.Forms.Timer _TimerUpdate;
		internal System.Windows.Forms.ToolStripComboBox ToolStripComboBoxCloudDrive {
			get { return _ToolStripComboBoxCloudDrive; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = ToolStripComboBoxCloudDrive_SelectedIndexChanged;
				if (_ToolStripComboBoxCloudDrive != null) {
					_ToolStripComboBoxCloudDrive.SelectedIndexChanged -= eventHandler;
				}
				_ToolStripComboBoxCloudDrive = value;
				if (_ToolStripComboBoxCloudDrive != null) {
					_ToolStripComboBoxCloudDrive.SelectedIndexChanged += eventHandler;
				}
			}
		}
		private System.Windows.Forms.ToolStripComboBox _ToolStripComboBoxCloudDrive;
		internal System.Windows.Forms.ToolStripLabel ToolStripLabel1 {
			get { return _ToolStripLabel1; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripLabel1 = value; }
		}
		private System.Windows.Forms.ToolStripLabel _ToolStripLabel1;
		internal System.Windows.Forms.ColumnHeader ColumnHeaderId {
			get { return _ColumnHeaderId; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ColumnHeaderId = value; }
		}
		private System.Windows.Forms.ColumnHeader _ColumnHeaderId;
		internal System.Windows.Forms.ColumnHeader ColumnHeaderChunk {
			get { return _ColumnHeaderChunk; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ColumnHeaderChunk = value; }
		}
		private System.Windows.Forms.ColumnHeader _ColumnHeaderChunk;
		internal System.Windows.Forms.ImageList ImageListSmall {
			get { return _ImageListSmall; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ImageListSmall = value; }
		}
		private System.Windows.Forms.ImageList _ImageListSmall;
		internal System.Windows.Forms.ToolStripProgressBar ToolStripProgressBarChunk {
			get { return _ToolStripProgressBarChunk; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripProgressBarChunk = value; }
		}
		private System.Windows.Forms.ToolStripProgressBar _ToolStripProgressBarChunk;
		internal System.Windows.Forms.ToolStripStatusLabel ToolStripStatusLabelChunkInfo {
			get { return _ToolStripStatusLabelChunkInfo; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripStatusLabelChunkInfo = value; }
		}
		private System.Windows.Forms.ToolStripStatusLabel _ToolStripStatusLabelChunkInfo;
		internal System.Windows.Forms.GroupBox GroupBox1 {
			get { return _GroupBox1; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _GroupBox1 = value; }
		}
		private System.Windows.Forms.GroupBox _GroupBox1;
		internal System.Windows.Forms.GroupBox GroupBox2 {
			get { return _GroupBox2; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _GroupBox2 = value; }
		}
		private System.Windows.Forms.GroupBox _GroupBox2;
		internal System.Windows.Forms.ToolStripContainer ToolStripContainer1 {
			get { return _ToolStripContainer1; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripContainer1 = value; }
		}
		private System.Windows.Forms.ToolStripContainer _ToolStripContainer1;
		internal System.Windows.Forms.StatusStrip StatusStripIoRequestsLegend {
			get { return _StatusStripIoRequestsLegend; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _StatusStripIoRequestsLegend = value; }
		}
		private System.Windows.Forms.StatusStrip _StatusStripIoRequestsLegend;
		internal System.Windows.Forms.ToolStripStatusLabel ToolStripStatusLabel1 {
			get { return _ToolStripStatusLabel1; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripStatusLabel1 = value; }
		}
		private System.Windows.Forms.ToolStripStatusLabel _ToolStripStatusLabel1;
		internal System.Windows.Forms.ToolStripStatusLabel ToolStripStatusLabel2 {
			get { return _ToolStripStatusLabel2; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripStatusLabel2 = value; }
		}
		private System.Windows.Forms.ToolStripStatusLabel _ToolStripStatusLabel2;
		internal System.Windows.Forms.ToolStripStatusLabel ToolStripStatusLabel3 {
			get { return _ToolStripStatusLabel3; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripStatusLabel3 = value; }
		}
		private System.Windows.Forms.ToolStripStatusLabel _ToolStripStatusLabel3;
		internal System.Windows.Forms.ToolStripStatusLabel ToolStripStatusLabel4 {
			get { return _ToolStripStatusLabel4; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripStatusLabel4 = value; }
		}
		private System.Windows.Forms.ToolStripStatusLabel _ToolStripStatusLabel4;
		internal System.Windows.Forms.StatusStrip StatusStripProviderIoLegend {
			get { return _StatusStripProviderIoLegend; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _StatusStripProviderIoLegend = value; }
		}
		private System.Windows.Forms.StatusStrip _StatusStripProviderIoLegend;
		internal System.Windows.Forms.ToolStripContainer ToolStripContainer2 {
			get { return _ToolStripContainer2; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripContainer2 = value; }
		}
		private System.Windows.Forms.ToolStripContainer _ToolStripContainer2;
		internal System.Windows.Forms.ToolStripStatusLabel ToolStripStatusLabel6 {
			get { return _ToolStripStatusLabel6; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripStatusLabel6 = value; }
		}
		private System.Windows.Forms.ToolStripStatusLabel _ToolStripStatusLabel6;
		internal System.Windows.Forms.ToolStripStatusLabel ToolStripStatusLabel7 {
			get { return _ToolStripStatusLabel7; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripStatusLabel7 = value; }
		}
		private System.Windows.Forms.ToolStripStatusLabel _ToolStripStatusLabel7;
		internal System.Windows.Forms.ToolStripStatusLabel ToolStripStatusLabel5 {
			get { return _ToolStripStatusLabel5; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripStatusLabel5 = value; }
		}
		private System.Windows.Forms.ToolStripStatusLabel _ToolStripStatusLabel5;
		internal System.Windows.Forms.ToolStripStatusLabel ToolStripStatusLabel8 {
			get { return _ToolStripStatusLabel8; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripStatusLabel8 = value; }
		}
		private System.Windows.Forms.ToolStripStatusLabel _ToolStripStatusLabel8;
		internal System.Windows.Forms.ToolStripStatusLabel ToolStripStatusLabel9 {
			get { return _ToolStripStatusLabel9; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripStatusLabel9 = value; }
		}
		private System.Windows.Forms.ToolStripStatusLabel _ToolStripStatusLabel9;
		internal CoveUtil.UI.WinForms.SmoothTreeView TreeViewIoRequests {
			get { return _TreeViewIoRequests; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				TreeViewEventHandler eventHandler = TreeViewIoRequests_AfterSelect;
				if (_TreeViewIoRequests != null) {
					_TreeViewIoRequests.AfterSelect -= eventHandler;
				}
				_TreeViewIoRequests = value;
				if (_TreeViewIoRequests != null) {
					_TreeViewIoRequests.AfterSelect += eventHandler;
				}
			}
		}
		private CoveUtil.UI.WinForms.SmoothTreeView _TreeViewIoRequests;
		internal System.Windows.Forms.TableLayoutPanel TableLayoutPanel1 {
			get { return _TableLayoutPanel1; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _TableLayoutPanel1 = value; }
		}
		private System.Windows.Forms.TableLayoutPanel _TableLayoutPanel1;
		internal System.Windows.Forms.ToolStripButton ToolStripButtonDriveDetails {
			get { return _ToolStripButtonDriveDetails; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = ToolStripButtonDriveDetails_Click;
				if (_ToolStripButtonDriveDetails != null) {
					_ToolStripButtonDriveDetails.Click -= eventHandler;
				}
				_ToolStripButtonDriveDetails = value;
				if (_ToolStripButtonDriveDetails != null) {
					_ToolStripButtonDriveDetails.Click += eventHandler;
				}
			}
		}
		private System.Windows.Forms.ToolStripButton _ToolStripButtonDriveDetails;
		internal System.Windows.Forms.ToolStrip ToolStripServiceLog {
			get { return _ToolStripServiceLog; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripServiceLog = value; }
		}
		private System.Windows.Forms.ToolStrip _ToolStripServiceLog;
		internal System.Windows.Forms.ToolStripButton ToolStripButtonShowLog {
			get { return _ToolStripButtonShowLog; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = ToolStripButtonShowLog_Click;
				if (_ToolStripButtonShowLog != null) {
					_ToolStripButtonShowLog.Click -= eventHandler;
				}
				_ToolStripButtonShowLog = value;
				if (_ToolStripButtonShowLog != null) {
					_ToolStripButtonShowLog.Click += eventHandler;
				}
			}
		}
		private System.Windows.Forms.ToolStripButton _ToolStripButtonShowLog;
		internal System.Windows.Forms.ToolStripButton ToolStripButtonWritingEnabled {
			get { return _ToolStripButtonWritingEnabled; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = ToolStripButtonWritingEnabled_Click;
				if (_ToolStripButtonWritingEnabled != null) {
					_ToolStripButtonWritingEnabled.Click -= eventHandler;
				}
				_ToolStripButtonWritingEnabled = value;
				if (_ToolStripButtonWritingEnabled != null) {
					_ToolStripButtonWritingEnabled.Click += eventHandler;
				}
			}
		}
		private System.Windows.Forms.ToolStripButton _ToolStripButtonWritingEnabled;
		internal System.Windows.Forms.ToolStrip ToolStripShow {
			get { return _ToolStripShow; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripShow = value; }
		}
		private System.Windows.Forms.ToolStrip _ToolStripShow;
		internal System.Windows.Forms.ToolStripLabel ToolStripLabel3 {
			get { return _ToolStripLabel3; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripLabel3 = value; }
		}
		private System.Windows.Forms.ToolStripLabel _ToolStripLabel3;
		internal System.Windows.Forms.ToolStripButton ToolStripButtonReadPrefetch {
			get { return _ToolStripButtonReadPrefetch; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripButtonReadPrefetch = value; }
		}
		private System.Windows.Forms.ToolStripButton _ToolStripButtonReadPrefetch;
		internal System.Windows.Forms.ToolStripButton ToolStripButtonDownload {
			get { return _ToolStripButtonDownload; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripButtonDownload = value; }
		}
		private System.Windows.Forms.ToolStripButton _ToolStripButtonDownload;
		internal System.Windows.Forms.ToolStripButton ToolStripButtonUpload {
			get { return _ToolStripButtonUpload; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripButtonUpload = value; }
		}
		private System.Windows.Forms.ToolStripButton _ToolStripButtonUpload;
		internal System.Windows.Forms.ToolStripButton ToolStripButtonShowClosed {
			get { return _ToolStripButtonShowClosed; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripButtonShowClosed = value; }
		}
		private System.Windows.Forms.ToolStripButton _ToolStripButtonShowClosed;
		internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator3 {
			get { return _ToolStripSeparator3; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripSeparator3 = value; }
		}
		private System.Windows.Forms.ToolStripSeparator _ToolStripSeparator3;
		internal System.Windows.Forms.ToolStripButton ToolStripButtonPause {
			get { return _ToolStripButtonPause; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripButtonPause = value; }
		}
		private System.Windows.Forms.ToolStripButton _ToolStripButtonPause;
		internal System.Windows.Forms.ToolStrip ToolStripDebug {
			get { return _ToolStripDebug; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripDebug = value; }
		}
		private System.Windows.Forms.ToolStrip _ToolStripDebug;
		internal System.Windows.Forms.ToolStripDropDownButton ToolStripDropDownButtonOptimizations {
			get { return _ToolStripDropDownButtonOptimizations; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripDropDownButtonOptimizations = value; }
		}
		private System.Windows.Forms.ToolStripDropDownButton _ToolStripDropDownButtonOptimizations;
		internal System.Windows.Forms.ToolStripMenuItem HandleCachingToolStripMenuItem {
			get { return _HandleCachingToolStripMenuItem; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = HandleCachingToolStripMenuItem_CheckedChanged;
				if (_HandleCachingToolStripMenuItem != null) {
					_HandleCachingToolStripMenuItem.CheckedChanged -= eventHandler;
				}
				_HandleCachingToolStripMenuItem = value;
				if (_HandleCachingToolStripMenuItem != null) {
					_HandleCachingToolStripMenuItem.CheckedChanged += eventHandler;
				}
			}
		}
		private System.Windows.Forms.ToolStripMenuItem _HandleCachingToolStripMenuItem;
		internal System.Windows.Forms.ToolStripMenuItem RAMCacheToolStripMenuItem {
			get { return _RAMCacheToolStripMenuItem; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = RAMCacheToolStripMenuItem_CheckedChanged;
				if (_RAMCacheToolStripMenuItem != null) {
					_RAMCacheToolStripMenuItem.CheckedChanged -= eventHandler;
				}
				_RAMCacheToolStripMenuItem = value;
				if (_RAMCacheToolStripMenuItem != null) {
					_RAMCacheToolStripMenuItem.CheckedChanged += eventHandler;
				}
			}
		}
		private System.Windows.Forms.ToolStripMenuItem _RAMCacheToolStripMenuItem;
		internal System.Windows.Forms.ToolStripMenuItem ShortCircuitingToolStripMenuItem {
			get { return _ShortCircuitingToolStripMenuItem; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = ShortCircuitingToolStripMenuItem_CheckedChanged;
				if (_ShortCircuitingToolStripMenuItem != null) {
					_ShortCircuitingToolStripMenuItem.CheckedChanged -= eventHandler;
				}
				_ShortCircuitingToolStripMenuItem = value;
				if (_ShortCircuitingToolStripMenuItem != null) {
					_ShortCircuitingToolStripMenuItem.CheckedChanged += eventHandler;
				}
			}
		}
		private System.Windows.Forms.ToolStripMenuItem _ShortCircuitingToolStripMenuItem;
		internal System.Windows.Forms.ToolStripMenuItem WriteThreadBoostingToolStripMenuItem {
			get { return _WriteThreadBoostingToolStripMenuItem; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = WriteThreadBoostingToolStripMenuItem_CheckedChanged;
				if (_WriteThreadBoostingToolStripMenuItem != null) {
					_WriteThreadBoostingToolStripMenuItem.CheckedChanged -= eventHandler;
				}
				_WriteThreadBoostingToolStripMenuItem = value;
				if (_WriteThreadBoostingToolStripMenuItem != null) {
					_WriteThreadBoostingToolStripMenuItem.CheckedChanged += eventHandler;
				}
			}
		}
		private System.Windows.Forms.ToolStripMenuItem _WriteThreadBoostingToolStripMenuItem;
		internal System.Windows.Forms.ToolStripMenuItem KernelReadBufferingToolStripMenuItem {
			get { return _KernelReadBufferingToolStripMenuItem; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = KernelReadBufferingToolStripMenuItem_CheckedChanged;
				if (_KernelReadBufferingToolStripMenuItem != null) {
					_KernelReadBufferingToolStripMenuItem.CheckedChanged -= eventHandler;
				}
				_KernelReadBufferingToolStripMenuItem = value;
				if (_KernelReadBufferingToolStripMenuItem != null) {
					_KernelReadBufferingToolStripMenuItem.CheckedChanged += eventHandler;
				}
			}
		}
		private System.Windows.Forms.ToolStripMenuItem _KernelReadBufferingToolStripMenuItem;
		internal System.Windows.Forms.ToolStripMenuItem WritePrebufferingToolStripMenuItem {
			get { return _WritePrebufferingToolStripMenuItem; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = WritePrebufferingToolStripMenuItem_CheckedChanged;
				if (_WritePrebufferingToolStripMenuItem != null) {
					_WritePrebufferingToolStripMenuItem.CheckedChanged -= eventHandler;
				}
				_WritePrebufferingToolStripMenuItem = value;
				if (_WritePrebufferingToolStripMenuItem != null) {
					_WritePrebufferingToolStripMenuItem.CheckedChanged += eventHandler;
				}
			}
		}
		private System.Windows.Forms.ToolStripMenuItem _WritePrebufferingToolStripMenuItem;
		internal System.Windows.Forms.ToolStripDropDownButton ToolStripDropDownButtonSimulate {
			get { return _ToolStripDropDownButtonSimulate; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripDropDownButtonSimulate = value; }
		}
		private System.Windows.Forms.ToolStripDropDownButton _ToolStripDropDownButtonSimulate;
		internal System.Windows.Forms.ToolStripMenuItem SimulateReadErrorsToolStripMenuItem {
			get { return _SimulateReadErrorsToolStripMenuItem; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = SimulateReadErrorsToolStripMenuItem_CheckedChanged;
				if (_SimulateReadErrorsToolStripMenuItem != null) {
					_SimulateReadErrorsToolStripMenuItem.CheckedChanged -= eventHandler;
				}
				_SimulateReadErrorsToolStripMenuItem = value;
				if (_SimulateReadErrorsToolStripMenuItem != null) {
					_SimulateReadErrorsToolStripMenuItem.CheckedChanged += eventHandler;
				}
			}
		}
		private System.Windows.Forms.ToolStripMenuItem _SimulateReadErrorsToolStripMenuItem;
		internal System.Windows.Forms.ToolStripMenuItem SimulateWriteErrorsToolStripMenuItem {
			get { return _SimulateWriteErrorsToolStripMenuItem; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = SimulateWriteErrorsToolStripMenuItem_CheckedChanged;
				if (_SimulateWriteErrorsToolStripMenuItem != null) {
					_SimulateWriteErrorsToolStripMenuItem.CheckedChanged -= eventHandler;
				}
				_SimulateWriteErrorsToolStripMenuItem = value;
				if (_SimulateWriteErrorsToolStripMenuItem != null) {
					_SimulateWriteErrorsToolStripMenuItem.CheckedChanged += eventHandler;
				}
			}
		}
		private System.Windows.Forms.ToolStripMenuItem _SimulateWriteErrorsToolStripMenuItem;
		internal System.Windows.Forms.ToolStripSeparator ToolStripMenuItem2 {
			get { return _ToolStripMenuItem2; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripMenuItem2 = value; }
		}
		private System.Windows.Forms.ToolStripSeparator _ToolStripMenuItem2;
		internal System.Windows.Forms.ToolStripMenuItem SimulateReadFailuresToolStripMenuItem {
			get { return _SimulateReadFailuresToolStripMenuItem; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = SimulateReadFailuresToolStripMenuItem_CheckedChanged;
				if (_SimulateReadFailuresToolStripMenuItem != null) {
					_SimulateReadFailuresToolStripMenuItem.CheckedChanged -= eventHandler;
				}
				_SimulateReadFailuresToolStripMenuItem = value;
				if (_SimulateReadFailuresToolStripMenuItem != null) {
					_SimulateReadFailuresToolStripMenuItem.CheckedChanged += eventHandler;
				}
			}
		}
		private System.Windows.Forms.ToolStripMenuItem _SimulateReadFailuresToolStripMenuItem;
		internal System.Windows.Forms.ToolStripMenuItem SimulateWriteFailuresToolStripMenuItem {
			get { return _SimulateWriteFailuresToolStripMenuItem; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = SimulateWriteFailuresToolStripMenuItem_CheckedChanged;
				if (_SimulateWriteFailuresToolStripMenuItem != null) {
					_SimulateWriteFailuresToolStripMenuItem.CheckedChanged -= eventHandler;
				}
				_SimulateWriteFailuresToolStripMenuItem = value;
				if (_SimulateWriteFailuresToolStripMenuItem != null) {
					_SimulateWriteFailuresToolStripMenuItem.CheckedChanged += eventHandler;
				}
			}
		}
		private System.Windows.Forms.ToolStripMenuItem _SimulateWriteFailuresToolStripMenuItem;
		internal System.Windows.Forms.ToolStripSeparator ToolStripMenuItem1 {
			get { return _ToolStripMenuItem1; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripMenuItem1 = value; }
		}
		private System.Windows.Forms.ToolStripSeparator _ToolStripMenuItem1;
		internal System.Windows.Forms.ToolStripMenuItem SimulateSecurityErrorsToolStripMenuItem {
			get { return _SimulateSecurityErrorsToolStripMenuItem; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = SimulateSecurityErrorsToolStripMenuItem_CheckedChanged;
				if (_SimulateSecurityErrorsToolStripMenuItem != null) {
					_SimulateSecurityErrorsToolStripMenuItem.CheckedChanged -= eventHandler;
				}
				_SimulateSecurityErrorsToolStripMenuItem = value;
				if (_SimulateSecurityErrorsToolStripMenuItem != null) {
					_SimulateSecurityErrorsToolStripMenuItem.CheckedChanged += eventHandler;
				}
			}
		}
		private System.Windows.Forms.ToolStripMenuItem _SimulateSecurityErrorsToolStripMenuItem;
		internal System.Windows.Forms.ToolStripSeparator ToolStripMenuItem3 {
			get { return _ToolStripMenuItem3; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripMenuItem3 = value; }
		}
		private System.Windows.Forms.ToolStripSeparator _ToolStripMenuItem3;
		internal System.Windows.Forms.ToolStripMenuItem SimulateErrorsWhileMountingToolStripMenuItem {
			get { return _SimulateErrorsWhileMountingToolStripMenuItem; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = SimulateErrorsWhileMountingToolStripMenuItem_CheckedChanged;
				if (_SimulateErrorsWhileMountingToolStripMenuItem != null) {
					_SimulateErrorsWhileMountingToolStripMenuItem.CheckedChanged -= eventHandler;
				}
				_SimulateErrorsWhileMountingToolStripMenuItem = value;
				if (_SimulateErrorsWhileMountingToolStripMenuItem != null) {
					_SimulateErrorsWhileMountingToolStripMenuItem.CheckedChanged += eventHandler;
				}
			}
		}
		private System.Windows.Forms.ToolStripMenuItem _SimulateErrorsWhileMountingToolStripMenuItem;
		internal System.Windows.Forms.ToolStripDropDownButton ToolStripDropDownButtonPauseWriting {
			get { return _ToolStripDropDownButtonPauseWriting; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripDropDownButtonPauseWriting = value; }
		}
		private System.Windows.Forms.ToolStripDropDownButton _ToolStripDropDownButtonPauseWriting;
		internal System.Windows.Forms.ToolStripMenuItem AnyErrorToolStripMenuItem {
			get { return _AnyErrorToolStripMenuItem; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = AnyErrorToolStripMenuItem_CheckedChanged;
				if (_AnyErrorToolStripMenuItem != null) {
					_AnyErrorToolStripMenuItem.CheckedChanged -= eventHandler;
				}
				_AnyErrorToolStripMenuItem = value;
				if (_AnyErrorToolStripMenuItem != null) {
					_AnyErrorToolStripMenuItem.CheckedChanged += eventHandler;
				}
			}
		}
		private System.Windows.Forms.ToolStripMenuItem _AnyErrorToolStripMenuItem;
		internal System.Windows.Forms.ToolStripMenuItem SecurityErrorToolStripMenuItem {
			get { return _SecurityErrorToolStripMenuItem; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = SecurityErrorToolStripMenuItem_CheckedChanged;
				if (_SecurityErrorToolStripMenuItem != null) {
					_SecurityErrorToolStripMenuItem.CheckedChanged -= eventHandler;
				}
				_SecurityErrorToolStripMenuItem = value;
				if (_SecurityErrorToolStripMenuItem != null) {
					_SecurityErrorToolStripMenuItem.CheckedChanged += eventHandler;
				}
			}
		}
		private System.Windows.Forms.ToolStripMenuItem _SecurityErrorToolStripMenuItem;
		internal System.Windows.Forms.ToolStripMenuItem HTTPCodeToolStripMenuItem {
			get { return _HTTPCodeToolStripMenuItem; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = HTTPCodeToolStripMenuItem_Click;
				if (_HTTPCodeToolStripMenuItem != null) {
					_HTTPCodeToolStripMenuItem.Click -= eventHandler;
				}
				_HTTPCodeToolStripMenuItem = value;
				if (_HTTPCodeToolStripMenuItem != null) {
					_HTTPCodeToolStripMenuItem.Click += eventHandler;
				}
			}
		}
		private System.Windows.Forms.ToolStripMenuItem _HTTPCodeToolStripMenuItem;
		internal System.Windows.Forms.ToolStripMenuItem VerificationErrorToolStripMenuItem {
			get { return _VerificationErrorToolStripMenuItem; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = VerificationErrorToolStripMenuItem_CheckedChanged;
				if (_VerificationErrorToolStripMenuItem != null) {
					_VerificationErrorToolStripMenuItem.CheckedChanged -= eventHandler;
				}
				_VerificationErrorToolStripMenuItem = value;
				if (_VerificationErrorToolStripMenuItem != null) {
					_VerificationErrorToolStripMenuItem.CheckedChanged += eventHandler;
				}
			}
		}
		private System.Windows.Forms.ToolStripMenuItem _VerificationErrorToolStripMenuItem;
		internal System.Windows.Forms.ToolStripSeparator ToolStripMenuItem4 {
			get { return _ToolStripMenuItem4; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolStripMenuItem4 = value; }
		}
		private System.Windows.Forms.ToolStripSeparator _ToolStripMenuItem4;
		internal System.Windows.Forms.ToolStripMenuItem SimulateReadTimeoutsToolStripMenuItem {
			get { return _SimulateReadTimeoutsToolStripMenuItem; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = SimulateReadTimeoutsToolStripMenuItem_CheckedChanged;
				if (_SimulateReadTimeoutsToolStripMenuItem != null) {
					_SimulateReadTimeoutsToolStripMenuItem.CheckedChanged -= eventHandler;
				}
				_SimulateReadTimeoutsToolStripMenuItem = value;
				if (_SimulateReadTimeoutsToolStripMenuItem != null) {
					_SimulateReadTimeoutsToolStripMenuItem.CheckedChanged += eventHandler;
				}
			}
		}
		private System.Windows.Forms.ToolStripMenuItem _SimulateReadTimeoutsToolStripMenuItem;
		internal System.Windows.Forms.ToolStripMenuItem SimulateWriteTimeoutsToolStripMenuItem {
			get { return _SimulateWriteTimeoutsToolStripMenuItem; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = SimulateWriteTimeoutsToolStripMenuItem_CheckedChanged;
				if (_SimulateWriteTimeoutsToolStripMenuItem != null) {
					_SimulateWriteTimeoutsToolStripMenuItem.CheckedChanged -= eventHandler;
				}
				_SimulateWriteTimeoutsToolStripMenuItem = value;
				if (_SimulateWriteTimeoutsToolStripMenuItem != null) {
					_SimulateWriteTimeoutsToolStripMenuItem.CheckedChanged += eventHandler;
				}
			}
		}
		private System.Windows.Forms.ToolStripMenuItem _SimulateWriteTimeoutsToolStripMenuItem;
		internal System.Windows.Forms.ToolStripMenuItem SimulateReadLockupsToolStripMenuItem {
			get { return _SimulateReadLockupsToolStripMenuItem; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = SimulateReadLockupsToolStripMenuItem_CheckedChanged;
				if (_SimulateReadLockupsToolStripMenuItem != null) {
					_SimulateReadLockupsToolStripMenuItem.CheckedChanged -= eventHandler;
				}
				_SimulateReadLockupsToolStripMenuItem = value;
				if (_SimulateReadLockupsToolStripMenuItem != null) {
					_SimulateReadLockupsToolStripMenuItem.CheckedChanged += eventHandler;
				}
			}
		}
		private System.Windows.Forms.ToolStripMenuItem _SimulateReadLockupsToolStripMenuItem;
	}
}
