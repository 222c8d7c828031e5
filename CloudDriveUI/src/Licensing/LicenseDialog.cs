/*
 * Shows and changes the license state of the application described by an ImageAppInfo: activate
 * with an ID, start a trial, deactivate, or transfer to new hardware. On Load, Reset reads the
 * stored activation and license stream through ActivationBridge delegates, hides every optional
 * row, then shows the rows that fit the license check result. Each action button records its kind
 * in LastFormMode, shows the Working panel and starts a new ActivationClient. That client's
 * Completed event re-reads the returned license and shows the success rows, or runs Reset with a
 * tooltip when none is found. Its Failed event shows the web activation panel, whose retry replays
 * the recorded action. Once loaded, the window height follows the fields table through an
 * animation.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using App.Activation;
using App.Binding;
using App.Controls;
using App.Licensing;
using App.Licensing2;
using Resources;
using Cove.GUI;

namespace Licensing
{
	/// <summary>
	/// License manager window.
	/// </summary>
	internal sealed class LicenseDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Container that owns the ToolTip and the OmniTableLayoutPanels built with it; Dispose
		/// releases it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private Panel _PanelMain;
		private Panel _PanelHeader;
		private PictureBox _PictureBoxLogo;
		private Label _LabelSubTitle;
		private Label _LabelTitle;
		private Label _Label2;
		private TextBox _TextBoxActivationID;
		private Button _ButtonActivate;
		private PictureBox _Separator1;
		private Button _ButtonStartTrial;
		private Label _Label1;
		private PictureBox _Separator2;
		private LinkLabel _LinkLabelPurchase;
		private OmniTableLayoutPanel _OmniTableLayoutPanelFields;
		private OmniTableLayoutPanel _PanelBuyRetail;
		private OmniTableLayoutPanel _PanelActivate;
		private OmniTableLayoutPanel _PanelWorking;
		private Label _Label3;
		private OmniTableLayoutPanel _PanelDeactivate;
		private Button _ButtonDeactivate;
		private Label _Label4;
		private Label _LabelDeactivateActivationID;
		private Label _Label5;
		private OmniTableLayoutPanel _PanelTransfer;
		private Button _ButtonTransfer;
		private Label _Label6;
		private Label _LabelTransferActivationID;
		private Label _Label8;
		private Button _ButtonClose;
		private OmniTableLayoutPanel _PanelActivated;
		private PictureBox _PictureBox1;
		private Label _LabelActivated;
		private ToolTip _ToolTipMain;
		private WebActivationPanel _WebActivationMain;
		private Label _LabelExistingTrial;
		private ElementHost _ElementHost1;
		/// <summary>
		/// WPF element placed inside ElementHost1, beside the "Working..." label in the Working
		/// panel.
		/// </summary>
		internal global::License.Loader licenseLoader;
		/// <summary>
		/// Application info passed to every ActivationBridge delegate, to Licensing3.ReadLicense
		/// and to each ActivationClient. It is assigned after InitializeComponent, so component
		/// setup must not depend on it.
		/// </summary>
		internal ImageAppInfo activationService;
		/// <summary>
		/// Starts false in the constructor and is set to true by the Reset branches that show the
		/// trial button.
		/// </summary>
		private bool HideNextSetLicenseFormCloseError;
		/// <summary>
		/// Kind of the action last started; WebActivation_TryAgain and ShowSuccessScreen read it
		/// through GetCurrentAction.
		/// </summary>
		private LicenseDocument.LicenseKind LastFormMode;
		/// <summary>
		/// Client of the query in progress; replace it only through SetLicenseQueryService so its
		/// Completed and Failed handlers move with it.
		/// </summary>
		private ActivationClient QueryService;

		[System.Diagnostics.DebuggerNonUserCode]
		protected override void Dispose(bool disposing)
		{
			// Owned components are released only when disposing is true, and the finally block
			// makes sure the base form is disposed even if that throws.
			try
			{
				if (disposing && this.components != null)
				{
					this.components.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		/// <summary>
		/// Builds every control through its setter, so setters that wire events attach handlers at
		/// creation. Layout stays suspended while properties are set. The fields table has twelve
		/// auto-sized rows, one child each, in this order: Activate, Working, Deactivate, Transfer,
		/// Activated, web activation, Separator1, BuyRetail, Separator2, existing-trial label,
		/// trial button, Close. ButtonActivate starts disabled and is the initial AcceptButton.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseDialog));
			this.PanelMain = new Panel();
			this.SetPanelHeader(new Panel());
			this.SetLabelSubTitle(new Label());
			this.SetLabelTitle(new Label());
			this.SetPictureBoxLogo(new PictureBox());
			this.SetToolTipMain(new ToolTip(this.components));
			this.SetButtonActivate(new Button());
			this.SetOmniTableLayoutPanelFields(new OmniTableLayoutPanel(this.components));
			this.SetLabelExistingTrial(new Label());
			this.SetPanelActivated(new OmniTableLayoutPanel(this.components));
			this.SetPictureBox1(new PictureBox());
			this.SetLabelActivated(new Label());
			this.ButtonClose = new Button();
			this.SetPanelTransfer(new OmniTableLayoutPanel(this.components));
			this.SetButtonTransfer(new Button());
			this.SetLabel6(new Label());
			this.SetLabelTransferActivationId(new Label());
			this.SetLabel8(new Label());
			this.SetPanelDeactivate(new OmniTableLayoutPanel(this.components));
			this.SetButtonDeactivate(new Button());
			this.SetLabel4(new Label());
			this.SetLabelDeactivateActivationId(new Label());
			this.SetLabel5(new Label());
			this.SetPanelWorking(new OmniTableLayoutPanel(this.components));
			this.SetLabel3(new Label());
			this.SetElementHost1(new ElementHost());
			this.licenseLoader = new global::License.Loader();
			this.SetPanelBuyRetail(new OmniTableLayoutPanel(this.components));
			this.SetLabel1(new Label());
			this.SetLinkLabelPurchase(new LinkLabel());
			this.SetButtonStartTrial(new Button());
			this.SetSeparator2(new PictureBox());
			this.SetPanelActivate(new OmniTableLayoutPanel(this.components));
			this.SetTextBoxActivationId(new TextBox());
			this.SetLabel2(new Label());
			this.SetSeparator1(new PictureBox());
			this.SetWebActivationMain(new WebActivationPanel());
			this.PanelMain.SuspendLayout();
			this.GetPanelHeader().SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.GetPictureBoxLogo()).BeginInit();
			this.GetOmniTableLayoutPanelFields().SuspendLayout();
			this.GetPanelActivated().SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.GetPictureBox1()).BeginInit();
			this.GetPanelTransfer().SuspendLayout();
			this.GetPanelDeactivate().SuspendLayout();
			this.GetPanelWorking().SuspendLayout();
			this.GetPanelBuyRetail().SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.GetSeparator2()).BeginInit();
			this.GetPanelActivate().SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.GetSeparator1()).BeginInit();
			this.SuspendLayout();
			//
			// PanelMain
			//
			this.PanelMain.BackgroundImageLayout = ImageLayout.Center;
			this.PanelMain.Controls.Add(this.GetOmniTableLayoutPanelFields());
			this.PanelMain.Controls.Add(this.GetPanelHeader());
			this.PanelMain.Dock = DockStyle.Fill;
			this.PanelMain.Location = new Point(0, 0);
			this.PanelMain.Name = "PanelMain";
			this.PanelMain.Size = new Size(884, 870);
			this.PanelMain.TabIndex = 2;
			//
			// PanelHeader
			//
			this.GetPanelHeader().BackgroundImage = ImageResources.GetWindowHeaderBackImage();
			this.GetPanelHeader().Controls.Add(this.GetLabelSubTitle());
			this.GetPanelHeader().Controls.Add(this.GetLabelTitle());
			this.GetPanelHeader().Controls.Add(this.GetPictureBoxLogo());
			this.GetPanelHeader().Dock = DockStyle.Top;
			this.GetPanelHeader().Location = new Point(0, 0);
			this.GetPanelHeader().Name = "PanelHeader";
			this.GetPanelHeader().Size = new Size(884, 108);
			this.GetPanelHeader().TabIndex = 2;
			//
			// LabelSubTitle
			//
			this.GetLabelSubTitle().AutoSize = true;
			this.GetLabelSubTitle().BackColor = Color.Transparent;
			this.GetLabelSubTitle().Font = new Font("Segoe UI Light", 9.75F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.GetLabelSubTitle().Location = new Point(108, 52);
			this.GetLabelSubTitle().Name = "LabelSubTitle";
			this.GetLabelSubTitle().Size = new Size(69, 23);
			this.GetLabelSubTitle().TabIndex = 4;
			this.GetLabelSubTitle().Text = "Sub-title";
			//
			// LabelTitle
			//
			this.GetLabelTitle().AutoSize = true;
			this.GetLabelTitle().BackColor = Color.Transparent;
			this.GetLabelTitle().Font = new Font("Segoe UI Light", 15.75F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.GetLabelTitle().Location = new Point(104, 21);
			this.GetLabelTitle().Name = "LabelTitle";
			this.GetLabelTitle().Size = new Size(65, 37);
			this.GetLabelTitle().TabIndex = 3;
			this.GetLabelTitle().Text = "Title";
			//
			// PictureBoxLogo
			//
			this.GetPictureBoxLogo().BackColor = Color.Transparent;
			this.GetPictureBoxLogo().Location = new Point(21, 16);
			this.GetPictureBoxLogo().Name = "PictureBoxLogo";
			this.GetPictureBoxLogo().Size = new Size(64, 64);
			this.GetPictureBoxLogo().TabIndex = 0;
			this.GetPictureBoxLogo().TabStop = false;
			//
			// ToolTipMain
			//
			this.GetToolTipMain().AutoPopDelay = 10000;
			this.GetToolTipMain().InitialDelay = 500;
			this.GetToolTipMain().IsBalloon = true;
			this.GetToolTipMain().ReshowDelay = 100;
			this.GetToolTipMain().ToolTipIcon = ToolTipIcon.Warning;
			this.GetToolTipMain().ToolTipTitle = "Warning";
			//
			// ButtonActivate
			//
			this.GetButtonActivate().Anchor = AnchorStyles.None;
			this.GetButtonActivate().AutoSize = true;
			this.GetButtonActivate().Enabled = false;
			this.GetButtonActivate().Font = new Font("Segoe UI Light", 14.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.GetButtonActivate().Location = new Point(644, 3);
			this.GetButtonActivate().MinimumSize = new Size(100, 0);
			this.GetButtonActivate().Name = "ButtonActivate";
			this.GetButtonActivate().Size = new Size(124, 50);
			this.GetButtonActivate().TabIndex = 8;
			this.GetButtonActivate().Text = "&Activate";
			this.GetButtonActivate().UseVisualStyleBackColor = true;
			//
			// OmniTableLayoutPanelFields
			//
			this.GetOmniTableLayoutPanelFields().AutoSize = true;
			this.GetOmniTableLayoutPanelFields().AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.GetOmniTableLayoutPanelFields().ColumnCount = 1;
			this.GetOmniTableLayoutPanelFields().ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.GetOmniTableLayoutPanelFields().Controls.Add(this.GetLabelExistingTrial(), 0, 9);
			this.GetOmniTableLayoutPanelFields().Controls.Add(this.GetPanelActivated(), 0, 4);
			this.GetOmniTableLayoutPanelFields().Controls.Add(this.ButtonClose, 0, 11);
			this.GetOmniTableLayoutPanelFields().Controls.Add(this.GetPanelTransfer(), 0, 3);
			this.GetOmniTableLayoutPanelFields().Controls.Add(this.GetPanelDeactivate(), 0, 2);
			this.GetOmniTableLayoutPanelFields().Controls.Add(this.GetPanelWorking(), 0, 1);
			this.GetOmniTableLayoutPanelFields().Controls.Add(this.GetPanelBuyRetail(), 0, 7);
			this.GetOmniTableLayoutPanelFields().Controls.Add(this.GetButtonStartTrial(), 0, 10);
			this.GetOmniTableLayoutPanelFields().Controls.Add(this.GetSeparator2(), 0, 8);
			this.GetOmniTableLayoutPanelFields().Controls.Add(this.GetPanelActivate(), 0, 0);
			this.GetOmniTableLayoutPanelFields().Controls.Add(this.GetSeparator1(), 0, 6);
			this.GetOmniTableLayoutPanelFields().Controls.Add(this.GetWebActivationMain(), 0, 5);
			this.GetOmniTableLayoutPanelFields().Dock = DockStyle.Top;
			this.GetOmniTableLayoutPanelFields().Location = new Point(0, 108);
			this.GetOmniTableLayoutPanelFields().Name = "OmniTableLayoutPanelFields";
			this.GetOmniTableLayoutPanelFields().RowCount = 12;
			this.GetOmniTableLayoutPanelFields().RowStyles.Add(new RowStyle());
			this.GetOmniTableLayoutPanelFields().RowStyles.Add(new RowStyle());
			this.GetOmniTableLayoutPanelFields().RowStyles.Add(new RowStyle());
			this.GetOmniTableLayoutPanelFields().RowStyles.Add(new RowStyle());
			this.GetOmniTableLayoutPanelFields().RowStyles.Add(new RowStyle());
			this.GetOmniTableLayoutPanelFields().RowStyles.Add(new RowStyle());
			this.GetOmniTableLayoutPanelFields().RowStyles.Add(new RowStyle());
			this.GetOmniTableLayoutPanelFields().RowStyles.Add(new RowStyle());
			this.GetOmniTableLayoutPanelFields().RowStyles.Add(new RowStyle());
			this.GetOmniTableLayoutPanelFields().RowStyles.Add(new RowStyle());
			this.GetOmniTableLayoutPanelFields().RowStyles.Add(new RowStyle());
			this.GetOmniTableLayoutPanelFields().RowStyles.Add(new RowStyle());
			this.GetOmniTableLayoutPanelFields().Size = new Size(884, 820);
			this.GetOmniTableLayoutPanelFields().TabIndex = 14;
			//
			// LabelExistingTrial
			//
			this.GetLabelExistingTrial().Anchor = AnchorStyles.None;
			this.GetLabelExistingTrial().AutoSize = true;
			this.GetLabelExistingTrial().Font = new Font("Segoe UI Light", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.GetLabelExistingTrial().Location = new Point(348, 659);
			this.GetLabelExistingTrial().Margin = new Padding(5);
			this.GetLabelExistingTrial().Name = "LabelExistingTrial";
			this.GetLabelExistingTrial().Size = new Size(188, 28);
			this.GetLabelExistingTrial().TabIndex = 21;
			this.GetLabelExistingTrial().Text = "Existing trial license ...";
			//
			// PanelActivated
			//
			this.GetPanelActivated().Anchor = AnchorStyles.None;
			this.GetPanelActivated().AutoSize = true;
			this.GetPanelActivated().AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.GetPanelActivated().ColumnCount = 2;
			this.GetPanelActivated().ColumnStyles.Add(new ColumnStyle());
			this.GetPanelActivated().ColumnStyles.Add(new ColumnStyle());
			this.GetPanelActivated().Controls.Add(this.GetPictureBox1(), 0, 0);
			this.GetPanelActivated().Controls.Add(this.GetLabelActivated(), 1, 0);
			this.GetPanelActivated().Location = new Point(336, 407);
			this.GetPanelActivated().Margin = new Padding(7);
			this.GetPanelActivated().Name = "PanelActivated";
			this.GetPanelActivated().RowCount = 1;
			this.GetPanelActivated().RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.GetPanelActivated().Size = new Size(211, 32);
			this.GetPanelActivated().TabIndex = 19;
			//
			// PictureBox1
			//
			this.GetPictureBox1().Anchor = AnchorStyles.None;
			this.GetPictureBox1().Image = ImageResources.GetOkImage();
			this.GetPictureBox1().Location = new Point(5, 0);
			this.GetPictureBox1().Margin = new Padding(5, 0, 5, 0);
			this.GetPictureBox1().Name = "PictureBox1";
			this.GetPictureBox1().Size = new Size(32, 32);
			this.GetPictureBox1().SizeMode = PictureBoxSizeMode.AutoSize;
			this.GetPictureBox1().TabIndex = 0;
			this.GetPictureBox1().TabStop = false;
			//
			// LabelActivated
			//
			this.GetLabelActivated().Anchor = AnchorStyles.None;
			this.GetLabelActivated().AutoSize = true;
			this.GetLabelActivated().Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.GetLabelActivated().Location = new Point(47, 2);
			this.GetLabelActivated().Margin = new Padding(5, 0, 5, 0);
			this.GetLabelActivated().Name = "LabelActivated";
			this.GetLabelActivated().Size = new Size(159, 28);
			this.GetLabelActivated().TabIndex = 1;
			this.GetLabelActivated().Text = "License activated";
			//
			// ButtonClose
			//
			this.ButtonClose.Anchor = AnchorStyles.Top;
			this.ButtonClose.AutoSize = true;
			this.ButtonClose.Font = new Font("Segoe UI Light", 14.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.ButtonClose.Location = new Point(365, 763);
			this.ButtonClose.Margin = new Padding(7);
			this.ButtonClose.MinimumSize = new Size(100, 0);
			this.ButtonClose.Name = "ButtonClose";
			this.ButtonClose.Size = new Size(154, 50);
			this.ButtonClose.TabIndex = 18;
			this.ButtonClose.Text = "&Close";
			this.ButtonClose.UseVisualStyleBackColor = true;
			//
			// PanelTransfer
			//
			this.GetPanelTransfer().Anchor = AnchorStyles.None;
			this.GetPanelTransfer().AutoSize = true;
			this.GetPanelTransfer().AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.GetPanelTransfer().ColumnCount = 3;
			this.GetPanelTransfer().ColumnStyles.Add(new ColumnStyle());
			this.GetPanelTransfer().ColumnStyles.Add(new ColumnStyle());
			this.GetPanelTransfer().ColumnStyles.Add(new ColumnStyle());
			this.GetPanelTransfer().Controls.Add(this.GetButtonTransfer(), 2, 0);
			this.GetPanelTransfer().Controls.Add(this.GetLabel6(), 0, 0);
			this.GetPanelTransfer().Controls.Add(this.GetLabelTransferActivationId(), 1, 0);
			this.GetPanelTransfer().Controls.Add(this.GetLabel8(), 0, 1);
			this.GetPanelTransfer().Location = new Point(7, 316);
			this.GetPanelTransfer().Margin = new Padding(7);
			this.GetPanelTransfer().Name = "PanelTransfer";
			this.GetPanelTransfer().RowCount = 2;
			this.GetPanelTransfer().RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.GetPanelTransfer().RowStyles.Add(new RowStyle());
			this.GetPanelTransfer().Size = new Size(870, 77);
			this.GetPanelTransfer().TabIndex = 17;
			//
			// ButtonTransfer
			//
			this.GetButtonTransfer().Anchor = AnchorStyles.None;
			this.GetButtonTransfer().AutoSize = true;
			this.GetButtonTransfer().Font = new Font("Segoe UI Light", 14.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.GetButtonTransfer().Location = new Point(706, 3);
			this.GetButtonTransfer().MinimumSize = new Size(100, 0);
			this.GetButtonTransfer().Name = "ButtonTransfer";
			this.GetButtonTransfer().Size = new Size(223, 42);
			this.GetButtonTransfer().TabIndex = 8;
			this.GetButtonTransfer().Text = "&Update License";
			this.GetButtonTransfer().UseVisualStyleBackColor = true;
			//
			// Label6
			//
			this.GetLabel6().Anchor = AnchorStyles.None;
			this.GetLabel6().AutoSize = true;
			this.GetLabel6().Font = new Font("Segoe UI Light", 15.75F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.GetLabel6().Location = new Point(3, 5);
			this.GetLabel6().Name = "Label6";
			this.GetLabel6().Size = new Size(165, 37);
			this.GetLabel6().TabIndex = 7;
			this.GetLabel6().Text = "Activation ID:";
			//
			// LabelTransferActivationID
			//
			this.GetLabelTransferActivationId().Anchor = AnchorStyles.None;
			this.GetLabelTransferActivationId().AutoSize = true;
			this.GetLabelTransferActivationId().Font = new Font("Candara", 15.75F);
			this.GetLabelTransferActivationId().Location = new Point(174, 7);
			this.GetLabelTransferActivationId().Name = "LabelTransferActivationID";
			this.GetLabelTransferActivationId().Size = new Size(526, 33);
			this.GetLabelTransferActivationId().TabIndex = 9;
			this.GetLabelTransferActivationId().Text = "{C4248905-4144-4233-815E-7B216D148993-A1}";
			//
			// Label8
			//
			this.GetLabel8().Anchor = AnchorStyles.None;
			this.GetLabel8().AutoSize = true;
			this.GetPanelTransfer().SetColumnSpan(this.GetLabel8(), 3);
			this.GetLabel8().Location = new Point(338, 53);
			this.GetLabel8().Margin = new Padding(5);
			this.GetLabel8().Name = "Label8";
			this.GetLabel8().Size = new Size(256, 19);
			this.GetLabel8().TabIndex = 10;
			this.GetLabel8().Text = "Update your license for the new hardware.";
			//
			// PanelDeactivate
			//
			this.GetPanelDeactivate().Anchor = AnchorStyles.None;
			this.GetPanelDeactivate().AutoSize = true;
			this.GetPanelDeactivate().AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.GetPanelDeactivate().ColumnCount = 3;
			this.GetPanelDeactivate().ColumnStyles.Add(new ColumnStyle());
			this.GetPanelDeactivate().ColumnStyles.Add(new ColumnStyle());
			this.GetPanelDeactivate().ColumnStyles.Add(new ColumnStyle());
			this.GetPanelDeactivate().Controls.Add(this.GetButtonDeactivate(), 2, 0);
			this.GetPanelDeactivate().Controls.Add(this.GetLabel4(), 0, 0);
			this.GetPanelDeactivate().Controls.Add(this.GetLabelDeactivateActivationId(), 1, 0);
			this.GetPanelDeactivate().Controls.Add(this.GetLabel5(), 0, 1);
			this.GetPanelDeactivate().Location = new Point(10, 225);
			this.GetPanelDeactivate().Margin = new Padding(7);
			this.GetPanelDeactivate().Name = "PanelDeactivate";
			this.GetPanelDeactivate().RowCount = 2;
			this.GetPanelDeactivate().RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.GetPanelDeactivate().RowStyles.Add(new RowStyle());
			this.GetPanelDeactivate().Size = new Size(864, 77);
			this.GetPanelDeactivate().TabIndex = 16;
			//
			// ButtonDeactivate
			//
			this.GetButtonDeactivate().Anchor = AnchorStyles.None;
			this.GetButtonDeactivate().AutoSize = true;
			this.GetButtonDeactivate().Font = new Font("Segoe UI Light", 14.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.GetButtonDeactivate().Location = new Point(706, 3);
			this.GetButtonDeactivate().MinimumSize = new Size(100, 0);
			this.GetButtonDeactivate().Name = "ButtonDeactivate";
			this.GetButtonDeactivate().Size = new Size(155, 42);
			this.GetButtonDeactivate().TabIndex = 8;
			this.GetButtonDeactivate().Text = "&Deactivate";
			this.GetButtonDeactivate().UseVisualStyleBackColor = true;
			//
			// Label4
			//
			this.GetLabel4().Anchor = AnchorStyles.None;
			this.GetLabel4().AutoSize = true;
			this.GetLabel4().Font = new Font("Segoe UI Light", 15.75F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.GetLabel4().Location = new Point(3, 5);
			this.GetLabel4().Name = "Label4";
			this.GetLabel4().Size = new Size(165, 37);
			this.GetLabel4().TabIndex = 7;
			this.GetLabel4().Text = "Activation ID:";
			//
			// LabelDeactivateActivationID
			//
			this.GetLabelDeactivateActivationId().Anchor = AnchorStyles.None;
			this.GetLabelDeactivateActivationId().AutoSize = true;
			this.GetLabelDeactivateActivationId().Font = new Font("Candara", 15.75F);
			this.GetLabelDeactivateActivationId().Location = new Point(174, 7);
			this.GetLabelDeactivateActivationId().Name = "LabelDeactivateActivationID";
			this.GetLabelDeactivateActivationId().Size = new Size(526, 33);
			this.GetLabelDeactivateActivationId().TabIndex = 9;
			this.GetLabelDeactivateActivationId().Text = "{C4248905-4144-4233-815E-7B216D148993-A1}";
			//
			// Label5
			//
			this.GetLabel5().Anchor = AnchorStyles.None;
			this.GetLabel5().AutoSize = true;
			this.GetPanelDeactivate().SetColumnSpan(this.GetLabel5(), 3);
			this.GetLabel5().Location = new Point(183, 53);
			this.GetLabel5().Margin = new Padding(5);
			this.GetLabel5().Name = "Label5";
			this.GetLabel5().Size = new Size(497, 19);
			this.GetLabel5().TabIndex = 10;
			this.GetLabel5().Text = "You will need to deactivate this license before transferring it to a different computer.";
			//
			// PanelWorking
			//
			this.GetPanelWorking().Anchor = AnchorStyles.None;
			this.GetPanelWorking().AutoSize = true;
			this.GetPanelWorking().AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.GetPanelWorking().ColumnCount = 2;
			this.GetPanelWorking().ColumnStyles.Add(new ColumnStyle());
			this.GetPanelWorking().ColumnStyles.Add(new ColumnStyle());
			this.GetPanelWorking().Controls.Add(this.GetLabel3(), 1, 0);
			this.GetPanelWorking().Controls.Add(this.GetElementHost1(), 0, 0);
			this.GetPanelWorking().Location = new Point(384, 120);
			this.GetPanelWorking().Margin = new Padding(7, 50, 7, 50);
			this.GetPanelWorking().Name = "PanelWorking";
			this.GetPanelWorking().RowCount = 2;
			this.GetPanelWorking().RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.GetPanelWorking().RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			this.GetPanelWorking().Size = new Size(115, 48);
			this.GetPanelWorking().TabIndex = 15;
			//
			// Label3
			//
			this.GetLabel3().Anchor = AnchorStyles.None;
			this.GetLabel3().AutoSize = true;
			this.GetLabel3().Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.GetLabel3().Location = new Point(11, 0);
			this.GetLabel3().Margin = new Padding(5, 0, 5, 0);
			this.GetLabel3().Name = "Label3";
			this.GetLabel3().Size = new Size(99, 28);
			this.GetLabel3().TabIndex = 1;
			this.GetLabel3().Text = "Working...";
			//
			// ElementHost1
			//
			this.GetElementHost1().AutoSize = true;
			this.GetElementHost1().Location = new Point(3, 3);
			this.GetElementHost1().Name = "ElementHost1";
			this.GetElementHost1().Size = new Size(0, 0);
			this.GetElementHost1().TabIndex = 2;
			this.GetElementHost1().Child = this.licenseLoader;
			//
			// PanelBuyRetail
			//
			this.GetPanelBuyRetail().Anchor = AnchorStyles.None;
			this.GetPanelBuyRetail().AutoSize = true;
			this.GetPanelBuyRetail().AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.GetPanelBuyRetail().ColumnCount = 1;
			this.GetPanelBuyRetail().ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.GetPanelBuyRetail().Controls.Add(this.GetLabel1(), 0, 0);
			this.GetPanelBuyRetail().Controls.Add(this.GetLinkLabelPurchase(), 0, 1);
			this.GetPanelBuyRetail().Location = new Point(279, 532);
			this.GetPanelBuyRetail().Margin = new Padding(7);
			this.GetPanelBuyRetail().Name = "PanelBuyRetail";
			this.GetPanelBuyRetail().RowCount = 2;
			this.GetPanelBuyRetail().RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
			this.GetPanelBuyRetail().RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
			this.GetPanelBuyRetail().RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			this.GetPanelBuyRetail().Size = new Size(326, 94);
			this.GetPanelBuyRetail().TabIndex = 15;
			//
			// Label1
			//
			this.GetLabel1().Anchor = AnchorStyles.None;
			this.GetLabel1().AutoSize = true;
			this.GetLabel1().Font = new Font("Segoe UI Light", 15.75F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.GetLabel1().Location = new Point(5, 5);
			this.GetLabel1().Margin = new Padding(5);
			this.GetLabel1().Name = "Label1";
			this.GetLabel1().Size = new Size(316, 37);
			this.GetLabel1().TabIndex = 12;
			this.GetLabel1().Text = "Purchase a retail license at:";
			//
			// LinkLabelPurchase
			//
			this.GetLinkLabelPurchase().Anchor = AnchorStyles.None;
			this.GetLinkLabelPurchase().AutoSize = true;
			this.GetLinkLabelPurchase().Font = new Font("Segoe UI Light", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.GetLinkLabelPurchase().ImageAlign = ContentAlignment.MiddleLeft;
			this.GetLinkLabelPurchase().Location = new Point(46, 56);
			this.GetLinkLabelPurchase().Margin = new Padding(5);
			this.GetLinkLabelPurchase().Name = "LinkLabelPurchase";
			this.GetLinkLabelPurchase().Size = new Size(233, 28);
			this.GetLinkLabelPurchase().TabIndex = 13;
			this.GetLinkLabelPurchase().TabStop = true;
			this.GetLinkLabelPurchase().Text = "store.example/buy/scanner";
			this.GetLinkLabelPurchase().VisitedLinkColor = Color.Blue;
			//
			// ButtonStartTrial
			//
			this.GetButtonStartTrial().Anchor = AnchorStyles.Top;
			this.GetButtonStartTrial().AutoSize = true;
			this.GetButtonStartTrial().Font = new Font("Segoe UI Light", 14.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.GetButtonStartTrial().Location = new Point(327, 699);
			this.GetButtonStartTrial().Margin = new Padding(7);
			this.GetButtonStartTrial().MinimumSize = new Size(100, 0);
			this.GetButtonStartTrial().Name = "ButtonStartTrial";
			this.GetButtonStartTrial().Size = new Size(229, 50);
			this.GetButtonStartTrial().TabIndex = 10;
			this.GetButtonStartTrial().Text = "&Start 30-day trial";
			this.GetButtonStartTrial().UseVisualStyleBackColor = true;
			//
			// Separator2
			//
			this.GetSeparator2().Anchor = AnchorStyles.None;
			this.GetSeparator2().Image = ImageResources.GetWindowSeparatorImage();
			this.GetSeparator2().Location = new Point(77, 640);
			this.GetSeparator2().Margin = new Padding(7);
			this.GetSeparator2().Name = "Separator2";
			this.GetSeparator2().Size = new Size(729, 7);
			this.GetSeparator2().SizeMode = PictureBoxSizeMode.AutoSize;
			this.GetSeparator2().TabIndex = 11;
			this.GetSeparator2().TabStop = false;
			//
			// PanelActivate
			//
			this.GetPanelActivate().Anchor = AnchorStyles.None;
			this.GetPanelActivate().AutoSize = true;
			this.GetPanelActivate().AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.GetPanelActivate().ColumnCount = 3;
			this.GetPanelActivate().ColumnStyles.Add(new ColumnStyle());
			this.GetPanelActivate().ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.GetPanelActivate().ColumnStyles.Add(new ColumnStyle());
			this.GetPanelActivate().Controls.Add(this.GetButtonActivate(), 2, 0);
			this.GetPanelActivate().Controls.Add(this.GetTextBoxActivationId(), 1, 0);
			this.GetPanelActivate().Controls.Add(this.GetLabel2(), 0, 0);
			this.GetPanelActivate().Location = new Point(56, 7);
			this.GetPanelActivate().Margin = new Padding(7);
			this.GetPanelActivate().Name = "PanelActivate";
			this.GetPanelActivate().RowCount = 1;
			this.GetPanelActivate().RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.GetPanelActivate().Size = new Size(771, 56);
			this.GetPanelActivate().TabIndex = 15;
			//
			// TextBoxActivationID
			//
			this.GetTextBoxActivationId().Anchor = AnchorStyles.None;
			this.GetTextBoxActivationId().Font = new Font("Candara", 15.75F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.GetTextBoxActivationId().Location = new Point(174, 8);
			this.GetTextBoxActivationId().Name = "TextBoxActivationID";
			this.GetTextBoxActivationId().Size = new Size(540, 40);
			this.GetTextBoxActivationId().TabIndex = 5;
			this.GetTextBoxActivationId().TextAlign = HorizontalAlignment.Center;
			//
			// Label2
			//
			this.GetLabel2().Anchor = AnchorStyles.None;
			this.GetLabel2().AutoSize = true;
			this.GetLabel2().Font = new Font("Segoe UI Light", 15.75F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.GetLabel2().Location = new Point(3, 9);
			this.GetLabel2().Name = "Label2";
			this.GetLabel2().Size = new Size(165, 37);
			this.GetLabel2().TabIndex = 7;
			this.GetLabel2().Text = "Activation ID:";
			//
			// Separator1
			//
			this.GetSeparator1().Anchor = AnchorStyles.None;
			this.GetSeparator1().Image = ImageResources.GetWindowSeparatorImage();
			this.GetSeparator1().Location = new Point(77, 511);
			this.GetSeparator1().Margin = new Padding(7);
			this.GetSeparator1().Name = "Separator1";
			this.GetSeparator1().Size = new Size(729, 7);
			this.GetSeparator1().SizeMode = PictureBoxSizeMode.AutoSize;
			this.GetSeparator1().TabIndex = 9;
			this.GetSeparator1().TabStop = false;
			//
			// WebActivationMain
			//
			this.GetWebActivationMain().LastError = null;
			this.GetWebActivationMain().Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.GetWebActivationMain().AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.GetWebActivationMain().BackColor = Color.WhiteSmoke;
			this.GetWebActivationMain().Font = new Font("Segoe UI Light", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.GetWebActivationMain().Location = new Point(3, 449);
			this.GetWebActivationMain().MinimumSize = new Size(800, 0);
			this.GetWebActivationMain().Name = "WebActivationMain";
			this.GetWebActivationMain().Size = new Size(878, 52);
			this.GetWebActivationMain().TabIndex = 20;
			//
			// LicenseManager
			//
			this.AcceptButton = this.GetButtonActivate();
			this.AutoScaleDimensions = new SizeF(7F, 19F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.WhiteSmoke;
			this.ClientSize = new Size(884, 870);
			this.Controls.Add(this.PanelMain);
			this.DoubleBuffered = true;
			this.Font = new Font("Segoe UI Light", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.Icon = (Icon)resources.GetObject("$this.Icon");
			this.MaximizeBox = false;
			this.Name = "LicenseManager";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "License";
			this.PanelMain.ResumeLayout(false);
			this.PanelMain.PerformLayout();
			this.GetPanelHeader().ResumeLayout(false);
			this.GetPanelHeader().PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.GetPictureBoxLogo()).EndInit();
			this.GetOmniTableLayoutPanelFields().ResumeLayout(false);
			this.GetOmniTableLayoutPanelFields().PerformLayout();
			this.GetPanelActivated().ResumeLayout(false);
			this.GetPanelActivated().PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.GetPictureBox1()).EndInit();
			this.GetPanelTransfer().ResumeLayout(false);
			this.GetPanelTransfer().PerformLayout();
			this.GetPanelDeactivate().ResumeLayout(false);
			this.GetPanelDeactivate().PerformLayout();
			this.GetPanelWorking().ResumeLayout(false);
			this.GetPanelWorking().PerformLayout();
			this.GetPanelBuyRetail().ResumeLayout(false);
			this.GetPanelBuyRetail().PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.GetSeparator2()).EndInit();
			this.GetPanelActivate().ResumeLayout(false);
			this.GetPanelActivate().PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.GetSeparator1()).EndInit();
			this.ResumeLayout(false);
		}

		internal Panel PanelMain
		{
			get
			{
				return this._PanelMain;
			}
			set
			{
				this._PanelMain = value;
			}
		}

		internal Panel GetPanelHeader()
		{
			return this._PanelHeader;
		}

		internal void SetPanelHeader(Panel value)
		{
			this._PanelHeader = value;
		}

		internal PictureBox GetPictureBoxLogo()
		{
			return this._PictureBoxLogo;
		}

		internal void SetPictureBoxLogo(PictureBox value)
		{
			this._PictureBoxLogo = value;
		}

		internal Label GetLabelSubTitle()
		{
			return this._LabelSubTitle;
		}

		internal void SetLabelSubTitle(Label value)
		{
			this._LabelSubTitle = value;
		}

		internal Label GetLabelTitle()
		{
			return this._LabelTitle;
		}

		internal void SetLabelTitle(Label value)
		{
			this._LabelTitle = value;
		}

		internal Label GetLabel2()
		{
			return this._Label2;
		}

		internal void SetLabel2(Label value)
		{
			this._Label2 = value;
		}

		internal TextBox GetTextBoxActivationId()
		{
			return this._TextBoxActivationID;
		}

		internal void SetTextBoxActivationId(TextBox value)
		{
			// A delegate built again from the same method and instance compares equal, so -=
			// removes the one added earlier. Swapping the text box therefore leaves one
			// TextChanged subscription, on the new control only.
			EventHandler handler = new EventHandler(this.TextBoxActivationID_TextChanged);
			if (this._TextBoxActivationID != null)
			{
				this._TextBoxActivationID.TextChanged -= handler;
			}
			this._TextBoxActivationID = value;
			if (this._TextBoxActivationID != null)
			{
				this._TextBoxActivationID.TextChanged += handler;
			}
		}

		internal Button GetButtonActivate()
		{
			return this._ButtonActivate;
		}

		internal void SetButtonActivate(Button value)
		{
			// Same detach-then-attach pattern as the text box: after any number of swaps, only the
			// current button raises ButtonActivate_Click.
			EventHandler handler = new EventHandler(this.ButtonActivate_Click);
			if (this._ButtonActivate != null)
			{
				this._ButtonActivate.Click -= handler;
			}
			this._ButtonActivate = value;
			if (this._ButtonActivate != null)
			{
				this._ButtonActivate.Click += handler;
			}
		}

		internal PictureBox GetSeparator1()
		{
			return this._Separator1;
		}

		internal void SetSeparator1(PictureBox value)
		{
			this._Separator1 = value;
		}

		internal Button GetButtonStartTrial()
		{
			return this._ButtonStartTrial;
		}

		internal void SetButtonStartTrial(Button value)
		{
			// Keeps ButtonStartTrial_Click attached to the current trial button only.
			EventHandler handler = new EventHandler(this.ButtonStartTrial_Click);
			if (this._ButtonStartTrial != null)
			{
				this._ButtonStartTrial.Click -= handler;
			}
			this._ButtonStartTrial = value;
			if (this._ButtonStartTrial != null)
			{
				this._ButtonStartTrial.Click += handler;
			}
		}

		internal Label GetLabel1()
		{
			return this._Label1;
		}

		internal void SetLabel1(Label value)
		{
			this._Label1 = value;
		}

		internal PictureBox GetSeparator2()
		{
			return this._Separator2;
		}

		internal void SetSeparator2(PictureBox value)
		{
			this._Separator2 = value;
		}

		internal LinkLabel GetLinkLabelPurchase()
		{
			return this._LinkLabelPurchase;
		}

		internal void SetLinkLabelPurchase(LinkLabel value)
		{
			// Uses the same pattern with a LinkClicked handler, so only the current link label
			// opens the purchase address.
			LinkLabelLinkClickedEventHandler handler = new LinkLabelLinkClickedEventHandler(this.LinkLabelPurchase_LinkClicked);
			if (this._LinkLabelPurchase != null)
			{
				this._LinkLabelPurchase.LinkClicked -= handler;
			}
			this._LinkLabelPurchase = value;
			if (this._LinkLabelPurchase != null)
			{
				this._LinkLabelPurchase.LinkClicked += handler;
			}
		}

		internal OmniTableLayoutPanel GetOmniTableLayoutPanelFields()
		{
			return this._OmniTableLayoutPanelFields;
		}

		internal void SetOmniTableLayoutPanelFields(OmniTableLayoutPanel value)
		{
			this._OmniTableLayoutPanelFields = value;
		}

		internal OmniTableLayoutPanel GetPanelBuyRetail()
		{
			return this._PanelBuyRetail;
		}

		internal void SetPanelBuyRetail(OmniTableLayoutPanel value)
		{
			this._PanelBuyRetail = value;
		}

		internal OmniTableLayoutPanel GetPanelActivate()
		{
			return this._PanelActivate;
		}

		internal void SetPanelActivate(OmniTableLayoutPanel value)
		{
			this._PanelActivate = value;
		}

		internal OmniTableLayoutPanel GetPanelWorking()
		{
			return this._PanelWorking;
		}

		internal void SetPanelWorking(OmniTableLayoutPanel value)
		{
			this._PanelWorking = value;
		}

		internal Label GetLabel3()
		{
			return this._Label3;
		}

		internal void SetLabel3(Label value)
		{
			this._Label3 = value;
		}

		internal OmniTableLayoutPanel GetPanelDeactivate()
		{
			return this._PanelDeactivate;
		}

		internal void SetPanelDeactivate(OmniTableLayoutPanel value)
		{
			this._PanelDeactivate = value;
		}

		internal Button GetButtonDeactivate()
		{
			return this._ButtonDeactivate;
		}

		internal void SetButtonDeactivate(Button value)
		{
			// Keeps ButtonDeactivate_Click attached to the current deactivate button only;
			// WebActivation_TryAgain also calls that handler directly.
			EventHandler handler = new EventHandler(this.ButtonDeactivate_Click);
			if (this._ButtonDeactivate != null)
			{
				this._ButtonDeactivate.Click -= handler;
			}
			this._ButtonDeactivate = value;
			if (this._ButtonDeactivate != null)
			{
				this._ButtonDeactivate.Click += handler;
			}
		}

		internal Label GetLabel4()
		{
			return this._Label4;
		}

		internal void SetLabel4(Label value)
		{
			this._Label4 = value;
		}

		internal Label GetLabelDeactivateActivationId()
		{
			return this._LabelDeactivateActivationID;
		}

		internal void SetLabelDeactivateActivationId(Label value)
		{
			this._LabelDeactivateActivationID = value;
		}

		internal Label GetLabel5()
		{
			return this._Label5;
		}

		internal void SetLabel5(Label value)
		{
			this._Label5 = value;
		}

		internal OmniTableLayoutPanel GetPanelTransfer()
		{
			return this._PanelTransfer;
		}

		internal void SetPanelTransfer(OmniTableLayoutPanel value)
		{
			this._PanelTransfer = value;
		}

		internal Button GetButtonTransfer()
		{
			return this._ButtonTransfer;
		}

		internal void SetButtonTransfer(Button value)
		{
			// Keeps ButtonTransfer_Click attached to the current transfer button only.
			EventHandler handler = new EventHandler(this.ButtonTransfer_Click);
			if (this._ButtonTransfer != null)
			{
				this._ButtonTransfer.Click -= handler;
			}
			this._ButtonTransfer = value;
			if (this._ButtonTransfer != null)
			{
				this._ButtonTransfer.Click += handler;
			}
		}

		internal Label GetLabel6()
		{
			return this._Label6;
		}

		internal void SetLabel6(Label value)
		{
			this._Label6 = value;
		}

		internal Label GetLabelTransferActivationId()
		{
			return this._LabelTransferActivationID;
		}

		internal void SetLabelTransferActivationId(Label value)
		{
			this._LabelTransferActivationID = value;
		}

		internal Label GetLabel8()
		{
			return this._Label8;
		}

		internal void SetLabel8(Label value)
		{
			this._Label8 = value;
		}

		internal Button ButtonClose
		{
			get
			{
				return this._ButtonClose;
			}
			set
			{
				// Keeps ButtonClose_Click attached to the current Close button, which
				// ShowSuccessScreen makes the AcceptButton.
				EventHandler handler = new EventHandler(this.ButtonClose_Click);
				if (this._ButtonClose != null)
				{
					this._ButtonClose.Click -= handler;
				}
				this._ButtonClose = value;
				if (this._ButtonClose != null)
				{
					this._ButtonClose.Click += handler;
				}
			}
		}

		internal OmniTableLayoutPanel GetPanelActivated()
		{
			return this._PanelActivated;
		}

		internal void SetPanelActivated(OmniTableLayoutPanel value)
		{
			this._PanelActivated = value;
		}

		internal PictureBox GetPictureBox1()
		{
			return this._PictureBox1;
		}

		internal void SetPictureBox1(PictureBox value)
		{
			this._PictureBox1 = value;
		}

		internal Label GetLabelActivated()
		{
			return this._LabelActivated;
		}

		internal void SetLabelActivated(Label value)
		{
			this._LabelActivated = value;
		}

		internal ToolTip GetToolTipMain()
		{
			return this._ToolTipMain;
		}

		internal void SetToolTipMain(ToolTip value)
		{
			this._ToolTipMain = value;
		}

		internal WebActivationPanel GetWebActivationMain()
		{
			return this._WebActivationMain;
		}

		internal void SetWebActivationMain(WebActivationPanel value)
		{
			// WebActivationPanel exposes add and remove methods instead of events. Retry requests
			// go to WebActivation_TryAgain, and LicenseActivated goes straight to the success
			// screen.
			WebActivationPanel.TryAgainHandler tryAgainHandler = new WebActivationPanel.TryAgainHandler(this.WebActivation_TryAgain);
			WebActivationPanel.LicenseActivatedHandler activatedHandler = new WebActivationPanel.LicenseActivatedHandler(this.WebActivation_TryExistingLicense);
			if (this._WebActivationMain != null)
			{
				this._WebActivationMain.RemoveTryAgainRequested(tryAgainHandler);
				this._WebActivationMain.RemoveLicenseActivated(activatedHandler);
			}
			this._WebActivationMain = value;
			if (this._WebActivationMain != null)
			{
				this._WebActivationMain.AddTryAgainRequested(tryAgainHandler);
				this._WebActivationMain.AddLicenseActivated(activatedHandler);
			}
		}

		internal Label GetLabelExistingTrial()
		{
			return this._LabelExistingTrial;
		}

		internal void SetLabelExistingTrial(Label value)
		{
			this._LabelExistingTrial = value;
		}

		internal ElementHost GetElementHost1()
		{
			return this._ElementHost1;
		}

		internal void SetElementHost1(ElementHost value)
		{
			this._ElementHost1 = value;
		}

		internal LicenseDocument.LicenseKind GetCurrentAction()
		{
			return this.LastFormMode;
		}

		/// <summary>
		/// Callers set this before they start a query, so a retry or the success text follows the
		/// action the user chose.
		/// </summary>
		internal void SetCurrentAction(LicenseDocument.LicenseKind Mode)
		{
			this.LastFormMode = Mode;
		}

		public LicenseDialog(ImageAppInfo activationService)
		{
			// The Load handler is attached before the controls exist; it runs only when the form
			// is shown, by which time activationService has been assigned.
			Load += new EventHandler(this.FormLicenseManager_Load);
			this.HideNextSetLicenseFormCloseError = false;
			this.InitializeComponent();
			this.activationService = activationService;
		}
		
		private void FormLicenseManager_Load(object sender, System.EventArgs e)
		{
			// Reset runs first so the visible rows, and therefore the table's bottom edge, are
			// final before the height is computed.
			this.Reset();
			// Clearing the box leaves ButtonActivate disabled, because
			// TextBoxActivationID_TextChanged disables it whenever the text is empty.
			this.GetTextBoxActivationId().Text = "";
			// Leaves 60 pixels below the table, the same margin the resize animation uses; a table
			// bottom of 500 gives a height of 560.
			this.Height = this.GetOmniTableLayoutPanelFields().Bottom + 60;
			System.Drawing.Graphics Display = this.CreateGraphics();
			try
			{
				// Width scales only when horizontal and vertical DPI match; at 144 DPI the factor
				// is 1.5, so a 900-pixel width becomes 1350.
				if (Display.DpiX == Display.DpiY)
				{
					this.Width = System.Convert.ToInt32(Math.Round(this.Width * (Display.DpiX / 96d)));
				}
			}
			finally
			{
				// The Graphics object from CreateGraphics is released even if the DPI read or
				// width change throws.
				if (Display != null)
					((System.IDisposable)Display).Dispose();
			}
			
			this.GetWebActivationMain().AutoSize = true;
			// The Resize handler is attached only after the first layout and height are set, so
			// the Load-time layout is not animated; later row changes are.
			this.GetOmniTableLayoutPanelFields().Resize += new System.EventHandler(this.OmniTableLayoutPanelFields_Resize);
		}

		// This subroutine resets the GUI and reads the current license status and activation ID from the computer
		private void Reset()
		{
			// Main text
			this.GetLabelTitle().Text = this.activationService.GetRegistryName();
			// Header texts, logo and purchase-link text come from activationService on every
			// Reset.
			this.GetLabelSubTitle().Text = this.activationService.GetDisplayName();
			// When GetLogo returns null, the built-in networking keys image is shown instead;
			// GetLogo is called once for the test and again to assign.
			if (this.activationService.GetLogo() != null)
			{
				this.GetPictureBoxLogo().Image = this.activationService.GetLogo();
			}
			else
			{
				this.GetPictureBoxLogo().Image = ImageResources.GetNetworkingKeysImage();
			}

			// URL for purchasing a license
			this.GetLinkLabelPurchase().Text = this.activationService.GetSupportUri().ToString();
			
			// Reads the stored activation ID and whether it came from the cloud. For a cloud
			// activation both ID labels show a placeholder, and the Transfer and Deactivate
			// buttons are disabled below.
			ActivationBridge.ActivationInfo res = ActivationBridge.GetActivationReader().Invoke(this.activationService);
			ActivationId2 MachineActivationID = new ActivationId2(res.GetActivationId());
			if (res.GetIsFromCloud())
			{
				this.GetLabelDeactivateActivationId().Text = "[CLOUD ACTIVATION]";
				this.GetLabelTransferActivationId().Text = "[CLOUD ACTIVATION]";
			}
			else
			{
				this.GetLabelDeactivateActivationId().Text = MachineActivationID.ToString();
				this.GetLabelTransferActivationId().Text = MachineActivationID.ToString();
			}
			
			// Every row is hidden before the branches below, which only show, so rows from an
			// earlier state never linger.
			this.HideAllPanels();
			
			// When the reader returns no stream, dt stays default(LicenseCheckResult) and
			// ReadLicense is not called.
			System.IO.Stream LicenseFile = ActivationBridge.GetLicenseReader().Invoke(this.activationService);
			Licensing3.LicenseCheckResult dt = default(Licensing3.LicenseCheckResult);
			if (LicenseFile != null)
				dt = Licensing3.ReadLicense(this.activationService, LicenseFile, false);
			
			// Shows the remaining trial time when the license has a trial expiration date
			bool HasTrialExpiration = (dt.ExistingLicenseFound && dt.LicenseInformation.TrialExpirationDate.HasValue);
			// The remaining time is measured against the current UTC time with one decimal; an
			// expiry 36 hours away reads "1.5 days", and a past expiry gives a negative number.
			if (HasTrialExpiration)
			{
				this.GetLabelExistingTrial().Text = string.Format("Your trial license expires in {0:0.0} days.", (dt.LicenseInformation.TrialExpirationDate.Value - DateAndTime.Now.ToUniversalTime()).TotalDays);
				this.GetSeparator2().Show();
				this.GetLabelExistingTrial().Show();
			}
			
			// Hides or shows the correct panels
			bool license_exists_check = (dt.ExistingLicenseFound == false && dt.ExistingLicenseFoundResult == Licensing3.LicenseLoadResult.IndicatedLicenseFileDidntExist);
			// The Transfer panel shows unless the check found no license and reported that the
			// indicated license file did not exist. It becomes the Enter target and is enabled
			// only for a non-cloud activation.
			if (license_exists_check == false)
			{
				this.GetPanelTransfer().Show();
				this.AcceptButton = this.GetButtonTransfer();
				bool IsCloudActivation = res.GetIsFromCloud();
				if (IsCloudActivation)
				{
					this.GetButtonTransfer().Enabled = false;
				}
				else
				{
					this.GetButtonTransfer().Enabled = true;
				}
			}
			else
			{
				// Shows the Deactivate panel for a found retail license, enabled only when the
				// activation did not come from the cloud.
				bool license_in_alert_check = (dt.ExistingLicenseFound && dt.LicenseInformation.ProductLicenseType == ResponseRecord.LicenseType.RetailLicense);
				if (license_in_alert_check)
				{
					this.GetPanelDeactivate().Show();
					this.AcceptButton = this.GetButtonDeactivate();
					bool IsCloudActivation = res.GetIsFromCloud();
					if (IsCloudActivation)
					{
						this.GetButtonDeactivate().Enabled = false;
					}
					else
					{
						this.GetButtonDeactivate().Enabled = true;
					}
				}
				else
				{
					// && binds tighter than ||, so this is true when no license was found with
					// result LicenseActivatedAndTrialinformationWasInvalid, or when
					// LicenseInformation is null.
					bool license_fully_activated_check = (dt.ExistingLicenseFound == false && dt.ExistingLicenseFoundResult == Licensing3.LicenseLoadResult.LicenseActivatedAndTrialinformationWasInvalid || dt.LicenseInformation == null);
					if (license_fully_activated_check)
					{
						this.GetPanelActivate().Show();
						this.GetSeparator1().Show();
						this.GetPanelBuyRetail().Show();
						this.GetSeparator2().Show();
						this.GetButtonStartTrial().Show();
						this.HideNextSetLicenseFormCloseError = true;
					}
					else
					{
						// True when the application status is not None, the license is not
						// Expired, and the license is either not a trial or has an ActivationID
						// that differs from the stored one by case-sensitive comparison.
						bool trial_licensed_activated_case = (this.activationService.GetStatus() != ImageAppInfo.LicenseStatus.None && dt.LicenseInformation.Status != ResponseRecord.ResponseStatus.Expired && (dt.LicenseInformation.ProductLicenseType != ResponseRecord.LicenseType.TrialLicense || Operators.CompareString(dt.LicenseInformation.ActivationID, res.GetActivationId().ToString(), false) != 0));
						if (trial_licensed_activated_case)
						{
							this.GetPanelActivate().Show();
							this.GetSeparator1().Show();
							this.GetPanelBuyRetail().Show();
							this.GetSeparator2().Show();
							this.GetButtonStartTrial().Show();
							this.HideNextSetLicenseFormCloseError = true;
						}
						else
						{
							// The three branches above and this one show the same rows, including
							// the trial button; only the final fallback omits Separator2 and the
							// trial button.
							bool license_exists_current_case = (this.activationService.GetStatus() == ImageAppInfo.LicenseStatus.None && dt.LicenseInformation.ProductLicenseType == ResponseRecord.LicenseType.TrialLicense);
							if (license_exists_current_case)
							{
								this.GetPanelActivate().Show();
								this.GetSeparator1().Show();
								this.GetPanelBuyRetail().Show();
								this.GetSeparator2().Show();
								this.GetButtonStartTrial().Show();
								this.HideNextSetLicenseFormCloseError = true;
							}
							else
							{
								// Fallback: activation and purchase rows only, so no new trial can
								// be started from this state.
								this.GetPanelActivate().Show();
								this.GetSeparator1().Show();
								this.GetPanelBuyRetail().Show();
							}
						}
					}
					
					// Whenever the Activate row is showing, the ID box gets focus and Enter
					// triggers ButtonActivate, overriding any earlier AcceptButton.
					if (this.GetPanelActivate().Visible)
					{
						this.GetTextBoxActivationId().Focus();
						this.AcceptButton = this.GetButtonActivate();
					}
				}
			}
		}
		
		/// <summary>
		/// Hides every optional row, the Close button included, and dismisses the balloon tip on
		/// the ID box; the header is never hidden. Callers then show only the rows their state
		/// needs.
		/// </summary>
		private void HideAllPanels()
		{
			this.GetPanelActivate().Hide();
			this.GetPanelWorking().Hide();
			this.GetPanelDeactivate().Hide();
			this.GetPanelTransfer().Hide();
			this.GetPanelActivated().Hide();
			this.GetWebActivationMain().Hide();
			this.GetSeparator1().Hide();
			this.GetPanelBuyRetail().Hide();
			this.GetSeparator2().Hide();
			this.GetLabelExistingTrial().Hide();
			this.GetButtonStartTrial().Hide();
			this.ButtonClose.Hide();
			this.GetToolTipMain().Hide(this.GetTextBoxActivationId());
		}
		
		// This code animates the window height after layout changes
		private void OmniTableLayoutPanelFields_Resize(object sender, System.EventArgs e)
		{
			// Because the table grows and shrinks with its visible rows, each show or hide resizes
			// it, and the window height animates over 250 ms to 60 pixels below its new bottom.
			PropertyAnimation.Start(this, "Height", this.GetOmniTableLayoutPanelFields().Bottom + 60, System.TimeSpan.FromMilliseconds(250));
		}

		private ActivationClient GetLicenseQueryService()
		{
			return this.QueryService;
		}

		private void SetLicenseQueryService(ActivationClient value)
		{
			// Moves both handlers from the old client to the new one, so events from a replaced
			// client no longer reach this dialog.
			ActivationClient.StreamReceivedHandler completedHandler = new ActivationClient.StreamReceivedHandler(this.QueryService_WorkerCompleted);
			ActivationClient.ErrorHandler failedHandler = new ActivationClient.ErrorHandler(this.QueryService_WorkerFailed);
			if (this.QueryService != null)
			{
				this.QueryService.Completed -= completedHandler;
				this.QueryService.Failed -= failedHandler;
			}
			this.QueryService = value;
			if (this.QueryService != null)
			{
				this.QueryService.Completed += completedHandler;
				this.QueryService.Failed += failedHandler;
			}
		}
		
		// This function tries to parse the entered activation ID and returns whether it is valid
		private bool SetActivationID(ref ActivationId2 ProductActivationID)
		{
			// Returns true only when the parsed ID reports IsValid. An invalid ID, or any
			// exception while parsing, sets the ref argument to ActivationId2.Empty and returns
			// false.
			try
			{
				ActivationId2 TemporaryActivationID = new ActivationId2(this.GetTextBoxActivationId().Text, true);
				
				if (TemporaryActivationID.IsValid)
				{
					ProductActivationID = TemporaryActivationID;
					return true;
				}
				
				// Every failure path sets the ref argument to ActivationId2.Empty rather than
				// leaving the caller's null in place.
				ProductActivationID = ActivationId2.Empty;
				return false;
			}
			catch (System.Exception)
			{
				ProductActivationID = ActivationId2.Empty;
				return false;
			}
		}
		
		// Acivation handling functions
		private void ButtonActivate_Click(object sender, System.EventArgs e)
		{
			// Starts as null; after SetActivationID it holds either the parsed ID or
			// ActivationId2.Empty.
			ActivationId2 ProductActivationID = null;
			bool setActiveIDFalied = this.SetActivationID(ref ProductActivationID) == false;
			if (setActiveIDFalied)
			{
				//Couldn't decode our Activation string 
				this.GetToolTipMain().Hide(this.GetTextBoxActivationId());
				// The tip is hidden before it is shown, so the balloon reappears 75 pixels above
				// the box each time the user clicks with a bad ID.
				this.GetToolTipMain().Show("Invalid Activation ID. Make sure that you typed it correctly.", this.GetTextBoxActivationId(), 0, -75);
			}
			else
			{
				// The action is recorded and the ID is handed to ActivationBridge.SetPlatformHost
				// before the query starts, so a retry and the success text both refer to this
				// activation.
				this.SetCurrentAction(LicenseDocument.LicenseKind.Reactivate);
				
				ActivationBridge.SetPlatformHost(ProductActivationID);
				this.HideAllPanels();
				this.GetPanelWorking().Show();
				this.InitializeLicenseServiceQuery(LicenseDocument.LicenseKind.Reactivate);
			}
		}
		
		private void ButtonStartTrial_Click(object sender, System.EventArgs e)
		{
			// A trial needs no ID; it only records its kind, shows the Working panel and starts
			// the query.
			this.SetCurrentAction(LicenseDocument.LicenseKind.StartTrial);
			this.HideAllPanels();
			this.GetPanelWorking().Show();
			this.InitializeLicenseServiceQuery(LicenseDocument.LicenseKind.StartTrial);
		}
		
		//Create the license query service
		private void InitializeLicenseServiceQuery(LicenseDocument.LicenseKind QueryType)
		{
			// Each action builds a new ActivationClient for the given kind; the setter detaches
			// the previous client before the asynchronous call starts.
			this.SetLicenseQueryService(new ActivationClient(this.activationService, QueryType));
			this.GetLicenseQueryService().ActivateAsync(true);
		}
		
		//File download event
		private void QueryService_WorkerCompleted(ActivationClient Sender, System.IO.Stream LicenseFile)
		{
			// Reads the license stream returned by the server. If no license is found, Reset
			// rebuilds the rows from the stored state before the tooltip is shown over the ID box.
			Licensing3.LicenseCheckResult licInfo = Licensing3.ReadLicense(this.activationService, LicenseFile, false);
			this.HideAllPanels();
			if (!licInfo.ExistingLicenseFound)
			{
				this.Reset();
				this.GetTextBoxActivationId().Focus();
				this.GetToolTipMain().Hide(this.GetTextBoxActivationId());
				this.GetToolTipMain().Show("License not found. If you believe that this is a mistake, please contact support.", this.GetTextBoxActivationId(), 0, -75);
			}
			else
			{
				this.ShowSuccessScreen();
			}
		}
		
		//Error event
		private void QueryService_WorkerFailed(ActivationClient Sender, System.Exception ex)
		{
			// On failure, only the web activation panel is visible, carrying the exception in
			// LastError; its retry and existing-license callbacks continue the flow.
			this.HideAllPanels();
			this.GetWebActivationMain().LastError = ex;
			this.GetWebActivationMain().Show();
		}
		
		private void WebActivation_TryAgain(object sender, System.EventArgs e)
		{
			// Replays the click handler for the recorded action. Reactivate parses the text box
			// again, so an edited ID is used; any other kind only hides the panel.
			this.GetWebActivationMain().Hide();
			LicenseDocument.LicenseKind formMode = this.GetCurrentAction();
			switch (formMode)
			{
				case LicenseDocument.LicenseKind.Reactivate:
					this.ButtonActivate_Click(this.GetButtonActivate(), new System.EventArgs());
					break;
				case LicenseDocument.LicenseKind.StartTrial:
					this.ButtonStartTrial_Click(this.GetButtonStartTrial(), new System.EventArgs());
					break;
				case LicenseDocument.LicenseKind.TransferLicense:
					this.ButtonTransfer_Click(this.GetButtonTransfer(), new System.EventArgs());
					break;
				case LicenseDocument.LicenseKind.DeactivateLicense:
					this.ButtonDeactivate_Click(this.GetButtonDeactivate(), new System.EventArgs());
					break;
			}
		}
		
		private void WebActivation_TryExistingLicense(object sender, System.EventArgs e)
		{
			this.ShowSuccessScreen();
		}
		
		//Changes the ButtonActivate's enabled state based on weather or not there is text in the TextBoxActivationID
		private void TextBoxActivationID_TextChanged(object sender, System.EventArgs e)
		{
			// Any non-empty text, even spaces alone, enables ButtonActivate; validity is checked
			// only on click.
			bool is_empty_check = Operators.CompareString(this.GetTextBoxActivationId().Text, "", false) == 0;
			if (is_empty_check)
			{
				this.GetButtonActivate().Enabled = false;
			}
			else
			{
				this.GetButtonActivate().Enabled = true;
			}
		}
		
		//Displayes the correct text in the main window body
		private void ShowSuccessScreen()
		{
			// The success label text depends on the recorded action; a kind not listed shows
			// "Success".
			LicenseDocument.LicenseKind formMode = this.GetCurrentAction();
			switch (formMode)
			{
				case LicenseDocument.LicenseKind.Reactivate:
					this.GetLabelActivated().Text = "License activated";
					break;
				case LicenseDocument.LicenseKind.StartTrial:
					this.GetLabelActivated().Text = "Trial started";
					break;
				case LicenseDocument.LicenseKind.TransferLicense:
					this.GetLabelActivated().Text = "License transferred";
					break;
				case LicenseDocument.LicenseKind.DeactivateLicense:
					this.GetLabelActivated().Text = "License deactivated";
					// After a deactivation, a freshly generated random Guid is written as the
					// stored activation through the ActivationBridge writer.
					ActivationBridge.GetActivationWriter().Invoke(this.activationService, System.Guid.NewGuid(), false);
					break;
				default:
					this.GetLabelActivated().Text = "Success";
					break;
			}
			
			// Shows the Activated row, Separator1 and the Close button, and makes Close the Enter
			// target so the dialog can be dismissed.
			this.GetWebActivationMain().Hide();
			this.GetPanelActivated().Show();
			this.GetSeparator1().Show();
			this.ButtonClose.Show();
			this.AcceptButton = this.ButtonClose;
		}
		
		private void LinkLabelPurchase_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The address opened comes from the UriProvider delegate, not from the link text that
			// Reset took from GetSupportUri; nothing is opened when it is null.
			System.Uri PurchaseURL = ActivationBridge.GetUriProvider().Invoke(this.activationService);
			bool IsNullCheck = PurchaseURL != null;
			if (IsNullCheck)
			{
				ActivationBridge.GetOpenUriHandler().Invoke(PurchaseURL);
			}
		}
		
		//Deactivate license
		private void ButtonDeactivate_Click(object sender, System.EventArgs e)
		{
			// The activation is read again, and nothing happens for a cloud activation, since
			// WebActivation_TryAgain can call this even while the button is disabled.
			ActivationBridge.ActivationInfo requiredActivationRes = ActivationBridge.GetActivationReader().Invoke(this.activationService);
			bool is_cloud_activation = requiredActivationRes.GetIsFromCloud();
			if (!is_cloud_activation)
			{
				this.SetCurrentAction(LicenseDocument.LicenseKind.DeactivateLicense);
				this.HideAllPanels();
				this.GetPanelWorking().Show();
				this.InitializeLicenseServiceQuery(LicenseDocument.LicenseKind.DeactivateLicense);
			}
		}
		
		//Transfer license
		private void ButtonTransfer_Click(object sender, System.EventArgs e)
		{
			// Same cloud check as deactivation; only a non-cloud activation starts a transfer
			// query.
			ActivationBridge.ActivationInfo requiredActivationRes = ActivationBridge.GetActivationReader().Invoke(this.activationService);
			bool is_cloud_activation = requiredActivationRes.GetIsFromCloud();
			if (!is_cloud_activation)
			{
				this.SetCurrentAction(LicenseDocument.LicenseKind.TransferLicense);
				this.HideAllPanels();
				this.GetPanelWorking().Show();
				this.InitializeLicenseServiceQuery(LicenseDocument.LicenseKind.TransferLicense);
			}
		}
		
		// close the form whenever the close button is clicked
		private void ButtonClose_Click(object sender, System.EventArgs e)
		{
			// Closing goes through the normal form close path, which later runs Dispose and
			// releases the owned components.
			Close();
		}
	}
	
}
