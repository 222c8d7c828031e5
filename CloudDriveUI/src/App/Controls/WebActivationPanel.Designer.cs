using System;
using System.Drawing;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using Resources;
using Cove.GUI;


namespace App.Controls
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    sealed partial class WebActivationPanel : UserControl
    {

        // Designer stuff below.
        private System.ComponentModel.IContainer components;

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components is object)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            SetToolTip(new System.Windows.Forms.ToolTip(components));
            SetPanelFields(new OmniTableLayoutPanel(components));
            SetStepLayout(new OmniTableLayoutPanel(components));
            SetActivateButton(new System.Windows.Forms.Button());
            SetResponseLayout(new OmniTableLayoutPanel(components));
            SetResponseTextBox(new System.Windows.Forms.TextBox());
            SetResponseLabel(new System.Windows.Forms.Label());
            SetSecondNumeral(new NumeralControl());
            SetFirstNumeral(new NumeralControl());
            SetBrowserHintLabel(new System.Windows.Forms.Label());
            SetVisitLayout(new OmniTableLayoutPanel(components));
            SetWebLink(new System.Windows.Forms.LinkLabel());
            SetVisitLabel(new System.Windows.Forms.Label());
            SetThirdNumeral(new NumeralControl());
            SetRequestLayout(new OmniTableLayoutPanel(components));
            SetRequestTextBox(new System.Windows.Forms.TextBox());
            SetRequestLabel(new System.Windows.Forms.Label());
            SetShowDetailsLink(new System.Windows.Forms.LinkLabel());
            SetTroubleLabel(new System.Windows.Forms.Label());
            SetErrorDetailsLabel(new System.Windows.Forms.Label());
            SetTryAgainButton(new System.Windows.Forms.Button());
            SetSeparator(new System.Windows.Forms.PictureBox());
            panelFields.SuspendLayout();
            stepLayout.SuspendLayout();
            responseLayout.SuspendLayout();
            visitLayout.SuspendLayout();
            requestLayout.SuspendLayout();
            (separator as System.ComponentModel.ISupportInitialize).BeginInit();
            SuspendLayout();
            // 
            // ToolTipMain
            // 
            toolTip.AutoPopDelay = 10000;
            toolTip.InitialDelay = 500;
            toolTip.IsBalloon = true;
            toolTip.ReshowDelay = 100;
            toolTip.ToolTipIcon = ToolTipIcon.Warning;
            toolTip.ToolTipTitle = "Warning";
            // 
            // PanelFields
            // 
            panelFields.AutoSize = true;
            panelFields.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panelFields.ColumnCount = 1;
            panelFields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            panelFields.Controls.Add(stepLayout, 0, 6);
            panelFields.Controls.Add(showDetailsLink, 0, 1);
            panelFields.Controls.Add(troubleLabel, 0, 0);
            panelFields.Controls.Add(errorDetailsLabel, 0, 2);
            panelFields.Controls.Add(tryAgainButton, 0, 3);
            panelFields.Controls.Add(separator, 0, 4);
            panelFields.Dock = DockStyle.Top;
            panelFields.Location = new Point(0, 0);
            panelFields.Name = "PanelFields";
            panelFields.RowCount = 7;
            panelFields.RowStyles.Add(new RowStyle());
            panelFields.RowStyles.Add(new RowStyle());
            panelFields.RowStyles.Add(new RowStyle());
            panelFields.RowStyles.Add(new RowStyle());
            panelFields.RowStyles.Add(new RowStyle());
            panelFields.RowStyles.Add(new RowStyle());
            panelFields.RowStyles.Add(new RowStyle());
            panelFields.Size = new Size(800, 657);
            panelFields.TabIndex = 5;
            // 
            // OmniTableLayoutPanel1
            // 
            stepLayout.Anchor = AnchorStyles.None;
            stepLayout.AutoSize = true;
            stepLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            stepLayout.ColumnCount = 2;
            stepLayout.ColumnStyles.Add(new ColumnStyle());
            stepLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            stepLayout.Controls.Add(activateButton, 0, 4);
            stepLayout.Controls.Add(responseLayout, 1, 3);
            stepLayout.Controls.Add(secondNumeral, 0, 2);
            stepLayout.Controls.Add(firstNumeral, 0, 1);
            stepLayout.Controls.Add(browserHintLabel, 0, 0);
            stepLayout.Controls.Add(visitLayout, 1, 1);
            stepLayout.Controls.Add(thirdNumeral, 0, 3);
            stepLayout.Controls.Add(requestLayout, 1, 2);
            stepLayout.Location = new Point(72, 175);
            stepLayout.Margin = new Padding(7);
            stepLayout.Name = "OmniTableLayoutPanel1";
            stepLayout.RowCount = 5;
            stepLayout.RowStyles.Add(new RowStyle());
            stepLayout.RowStyles.Add(new RowStyle());
            stepLayout.RowStyles.Add(new RowStyle());
            stepLayout.RowStyles.Add(new RowStyle());
            stepLayout.RowStyles.Add(new RowStyle());
            stepLayout.Size = new Size(655, 475);
            stepLayout.TabIndex = 6;
            // 
            // ButtonActivate
            // 
            activateButton.Anchor = AnchorStyles.None;
            activateButton.AutoSize = true;
            activateButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            stepLayout.SetColumnSpan(activateButton, 2);
            activateButton.Enabled = false;
            activateButton.Font = new Font("Segoe UI Light", 14.25f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(0));
            activateButton.Location = new Point(252, 433);
            activateButton.Margin = new Padding(7);
            activateButton.MinimumSize = new Size(150, 0);
            activateButton.Name = "ButtonActivate";
            activateButton.Size = new Size(150, 35);
            activateButton.TabIndex = 22;
            activateButton.Text = "&Validate";
            activateButton.UseVisualStyleBackColor = true;
            // 
            // OmniTableLayoutPanel4
            // 
            responseLayout.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            responseLayout.AutoSize = true;
            responseLayout.ColumnCount = 1;
            responseLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            responseLayout.Controls.Add(responseTextBox, 0, 1);
            responseLayout.Controls.Add(responseLabel, 0, 0);
            responseLayout.Location = new Point(67, 282);
            responseLayout.Margin = new Padding(3, 15, 3, 3);
            responseLayout.Name = "OmniTableLayoutPanel4";
            responseLayout.RowCount = 2;
            responseLayout.RowStyles.Add(new RowStyle());
            responseLayout.RowStyles.Add(new RowStyle());
            responseLayout.Size = new Size(585, 141);
            responseLayout.TabIndex = 21;
            // 
            // TextBoxWebResponse
            // 
            responseTextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            responseTextBox.Font = new Font("Courier New", 8.25f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(0));
            responseTextBox.Location = new Point(3, 38);
            responseTextBox.MinimumSize = new Size(4, 50);
            responseTextBox.Multiline = true;
            responseTextBox.Name = "TextBoxWebResponse";
            responseTextBox.ScrollBars = ScrollBars.Vertical;
            responseTextBox.Size = new Size(579, 100);
            responseTextBox.TabIndex = 19;
            // 
            // Label4
            // 
            responseLabel.Anchor = AnchorStyles.Left;
            responseLabel.AutoSize = true;
            responseLabel.Font = new Font("Segoe UI Light", 12.0f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(0));
            responseLabel.Location = new Point(7, 7);
            responseLabel.Margin = new Padding(7);
            responseLabel.Name = "Label4";
            responseLabel.Size = new Size(271, 21);
            responseLabel.TabIndex = 18;
            responseLabel.Text = "Paste the response from the web page:";
            responseLabel.TextAlign = ContentAlignment.TopCenter;
            // 
            // Numeral2
            // 
            secondNumeral.Anchor = AnchorStyles.Top;
            secondNumeral.BackColor = Color.WhiteSmoke;
            secondNumeral.Font = new Font("Segoe UI Light", 8.25f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(0));
            secondNumeral.Location = new Point(7, 115);
            secondNumeral.Margin = new Padding(7);
            secondNumeral.MinimumSize = new Size(50, 50);
            secondNumeral.Name = "Numeral2";
            secondNumeral.Numeral = 2;
            secondNumeral.Size = new Size(50, 50);
            secondNumeral.TabIndex = 18;
            // 
            // Numeral1
            // 
            firstNumeral.Anchor = AnchorStyles.None;
            firstNumeral.BackColor = Color.WhiteSmoke;
            firstNumeral.Font = new Font("Segoe UI Light", 8.25f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(0));
            firstNumeral.Location = new Point(7, 51);
            firstNumeral.Margin = new Padding(7);
            firstNumeral.MinimumSize = new Size(50, 50);
            firstNumeral.Name = "Numeral1";
            firstNumeral.Numeral = 1;
            firstNumeral.Size = new Size(50, 50);
            firstNumeral.TabIndex = 0;
            // 
            // Label2
            // 
            browserHintLabel.Anchor = AnchorStyles.None;
            browserHintLabel.AutoSize = true;
            stepLayout.SetColumnSpan(browserHintLabel, 2);
            browserHintLabel.Font = new Font("Segoe UI Light", 15.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(0));
            browserHintLabel.Location = new Point(197, 7);
            browserHintLabel.Margin = new Padding(7);
            browserHintLabel.Name = "Label2";
            browserHintLabel.Size = new Size(260, 30);
            browserHintLabel.TabIndex = 16;
            browserHintLabel.Text = "You can use a web browser.";
            browserHintLabel.TextAlign = ContentAlignment.TopCenter;
            // 
            // OmniTableLayoutPanel2
            // 
            visitLayout.Anchor = AnchorStyles.Left;
            visitLayout.AutoSize = true;
            visitLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            visitLayout.ColumnCount = 2;
            visitLayout.ColumnStyles.Add(new ColumnStyle());
            visitLayout.ColumnStyles.Add(new ColumnStyle());
            visitLayout.Controls.Add(webLink, 1, 0);
            visitLayout.Controls.Add(visitLabel, 0, 0);
            visitLayout.Location = new Point(67, 58);
            visitLayout.Name = "OmniTableLayoutPanel2";
            visitLayout.RowCount = 1;
            visitLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            visitLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
            visitLayout.Size = new Size(135, 35);
            visitLayout.TabIndex = 17;
            // 
            // LinkLabelWebActivate
            // 
            webLink.Anchor = AnchorStyles.None;
            webLink.AutoSize = true;
            webLink.Font = new Font("Segoe UI Light", 12.0f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(0));
            webLink.Location = new Point(62, 7);
            webLink.Margin = new Padding(7);
            webLink.Name = "LinkLabelWebActivate";
            webLink.Size = new Size(66, 21);
            webLink.TabIndex = 18;
            webLink.TabStop = true;
            webLink.Text = "http://...";
            webLink.VisitedLinkColor = Color.Blue;
            // 
            // Label1
            // 
            visitLabel.Anchor = AnchorStyles.None;
            visitLabel.AutoSize = true;
            visitLabel.Font = new Font("Segoe UI Light", 12.0f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(0));
            visitLabel.Location = new Point(7, 7);
            visitLabel.Margin = new Padding(7);
            visitLabel.Name = "Label1";
            visitLabel.Size = new Size(41, 21);
            visitLabel.TabIndex = 17;
            visitLabel.Text = "Visit:";
            visitLabel.TextAlign = ContentAlignment.TopCenter;
            // 
            // Numeral3
            // 
            thirdNumeral.Anchor = AnchorStyles.Top;
            thirdNumeral.BackColor = Color.WhiteSmoke;
            thirdNumeral.Font = new Font("Segoe UI Light", 8.25f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(0));
            thirdNumeral.Location = new Point(7, 274);
            thirdNumeral.Margin = new Padding(7);
            thirdNumeral.MinimumSize = new Size(50, 50);
            thirdNumeral.Name = "Numeral3";
            thirdNumeral.Numeral = 3;
            thirdNumeral.Size = new Size(50, 50);
            thirdNumeral.TabIndex = 19;
            // 
            // OmniTableLayoutPanel3
            // 
            requestLayout.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            requestLayout.AutoSize = true;
            requestLayout.ColumnCount = 1;
            requestLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            requestLayout.Controls.Add(requestTextBox, 0, 1);
            requestLayout.Controls.Add(requestLabel, 0, 0);
            requestLayout.Location = new Point(67, 123);
            requestLayout.Margin = new Padding(3, 15, 3, 3);
            requestLayout.Name = "OmniTableLayoutPanel3";
            requestLayout.RowCount = 2;
            requestLayout.RowStyles.Add(new RowStyle());
            requestLayout.RowStyles.Add(new RowStyle());
            requestLayout.Size = new Size(585, 141);
            requestLayout.TabIndex = 20;
            // 
            // TextBoxWebRequest
            // 
            requestTextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            requestTextBox.Font = new Font("Courier New", 8.25f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(0));
            requestTextBox.Location = new Point(3, 38);
            requestTextBox.MinimumSize = new Size(4, 50);
            requestTextBox.Multiline = true;
            requestTextBox.Name = "TextBoxWebRequest";
            requestTextBox.ReadOnly = true;
            requestTextBox.ScrollBars = ScrollBars.Vertical;
            requestTextBox.Size = new Size(579, 100);
            requestTextBox.TabIndex = 19;
            // 
            // Label3
            // 
            requestLabel.Anchor = AnchorStyles.Left;
            requestLabel.AutoSize = true;
            requestLabel.Font = new Font("Segoe UI Light", 12.0f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(0));
            requestLabel.Location = new Point(7, 7);
            requestLabel.Margin = new Padding(7);
            requestLabel.Name = "Label3";
            requestLabel.Size = new Size(231, 21);
            requestLabel.TabIndex = 18;
            requestLabel.Text = "Copy this text into the web page:";
            requestLabel.TextAlign = ContentAlignment.TopCenter;
            // 
            // LinkLabelShowDetails
            // 
            showDetailsLink.Anchor = AnchorStyles.None;
            showDetailsLink.AutoSize = true;
            showDetailsLink.Location = new Point(364, 51);
            showDetailsLink.Margin = new Padding(7);
            showDetailsLink.Name = "LinkLabelShowDetails";
            showDetailsLink.Size = new Size(72, 13);
            showDetailsLink.TabIndex = 5;
            showDetailsLink.TabStop = true;
            showDetailsLink.Text = "Show details >";
            showDetailsLink.VisitedLinkColor = Color.Blue;
            // 
            // LabelTroubleActivating
            // 
            troubleLabel.Anchor = AnchorStyles.None;
            troubleLabel.AutoSize = true;
            troubleLabel.Font = new Font("Segoe UI Light", 15.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(0));
            troubleLabel.Location = new Point(151, 7);
            troubleLabel.Margin = new Padding(7);
            troubleLabel.Name = "LabelTroubleActivating";
            troubleLabel.Size = new Size(498, 30);
            troubleLabel.TabIndex = 13;
            troubleLabel.Text = "We had trouble getting through to the licensing server.";
            troubleLabel.TextAlign = ContentAlignment.TopCenter;
            // 
            // LabelErrorDetails
            // 
            errorDetailsLabel.Anchor = AnchorStyles.None;
            errorDetailsLabel.AutoSize = true;
            errorDetailsLabel.Font = new Font("Segoe UI Light", 8.25f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(0));
            errorDetailsLabel.Location = new Point(379, 78);
            errorDetailsLabel.Margin = new Padding(7);
            errorDetailsLabel.Name = "LabelErrorDetails";
            errorDetailsLabel.Size = new Size(42, 13);
            errorDetailsLabel.TabIndex = 14;
            errorDetailsLabel.Text = "Details...";
            errorDetailsLabel.TextAlign = ContentAlignment.TopCenter;
            // 
            // ButtonTryAgain
            // 
            tryAgainButton.Anchor = AnchorStyles.None;
            tryAgainButton.AutoSize = true;
            tryAgainButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tryAgainButton.Font = new Font("Segoe UI Light", 14.25f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(0));
            tryAgainButton.Location = new Point(325, 105);
            tryAgainButton.Margin = new Padding(7);
            tryAgainButton.MinimumSize = new Size(150, 0);
            tryAgainButton.Name = "ButtonTryAgain";
            tryAgainButton.Size = new Size(150, 35);
            tryAgainButton.TabIndex = 17;
            tryAgainButton.Text = "&Try again";
            tryAgainButton.UseVisualStyleBackColor = true;
            // 
            // Separator1
            // 
            separator.Anchor = AnchorStyles.None;
            separator.Image = (Image)ImageResources.GetWindowSeparatorImage();
            separator.Location = new Point(35, 154);
            separator.Margin = new Padding(7);
            separator.Name = "Separator1";
            separator.Size = new Size(729, 7);
            separator.SizeMode = PictureBoxSizeMode.AutoSize;
            separator.TabIndex = 18;
            separator.TabStop = false;
            // 
            // WebActivation
            // 
            AutoScaleDimensions = new SizeF(6.0f, 13.0f);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BackColor = Color.WhiteSmoke;
            Controls.Add(panelFields);
            Font = new Font("Segoe UI Light", 8.25f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(0));
            MinimumSize = new Size(800, 0);
            Name = "WebActivation";
            Size = new Size(800, 661);
            panelFields.ResumeLayout(false);
            panelFields.PerformLayout();
            stepLayout.ResumeLayout(false);
            stepLayout.PerformLayout();
            responseLayout.ResumeLayout(false);
            responseLayout.PerformLayout();
            visitLayout.ResumeLayout(false);
            visitLayout.PerformLayout();
            requestLayout.ResumeLayout(false);
            requestLayout.PerformLayout();
            (separator as System.ComponentModel.ISupportInitialize).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        private OmniTableLayoutPanel panelFields;
        private System.Windows.Forms.LinkLabel showDetailsLink;
        private System.Windows.Forms.Label troubleLabel;
        private System.Windows.Forms.Label browserHintLabel;
        private System.Windows.Forms.Label errorDetailsLabel;
        private System.Windows.Forms.Button tryAgainButton;
        private System.Windows.Forms.PictureBox separator;
        private OmniTableLayoutPanel stepLayout;
        private NumeralControl firstNumeral;
        private OmniTableLayoutPanel visitLayout;
        private System.Windows.Forms.LinkLabel webLink;
        private System.Windows.Forms.Label visitLabel;
        private NumeralControl secondNumeral;
        private NumeralControl thirdNumeral;
        private OmniTableLayoutPanel requestLayout;
        private System.Windows.Forms.Label requestLabel;
        private System.Windows.Forms.TextBox requestTextBox;
        private OmniTableLayoutPanel responseLayout;
        private System.Windows.Forms.TextBox responseTextBox;
        private System.Windows.Forms.Label responseLabel;
        private System.Windows.Forms.Button activateButton;
        private System.Windows.Forms.ToolTip toolTip;

        internal OmniTableLayoutPanel GetPanelFields()
        {
            return panelFields;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void SetPanelFields(OmniTableLayoutPanel value)
        {
            panelFields = value;
        }

        internal System.Windows.Forms.LinkLabel GetShowDetailsLink()
        {
            return showDetailsLink;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void SetShowDetailsLink(System.Windows.Forms.LinkLabel value)
        {
            LinkLabelLinkClickedEventHandler handler = ShowDetailsLink_LinkClicked;
            if (showDetailsLink is object)
            {
                showDetailsLink.LinkClicked -= handler;
            }

            showDetailsLink = value;
            if (showDetailsLink is object)
            {
                showDetailsLink.LinkClicked += handler;
            }
        }

        internal System.Windows.Forms.Label GetTroubleLabel()
        {
            return troubleLabel;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void SetTroubleLabel(System.Windows.Forms.Label value)
        {
            troubleLabel = value;
        }

        internal System.Windows.Forms.Label GetBrowserHintLabel()
        {
            return browserHintLabel;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void SetBrowserHintLabel(System.Windows.Forms.Label value)
        {
            browserHintLabel = value;
        }

        internal System.Windows.Forms.Label GetErrorDetailsLabel()
        {
            return errorDetailsLabel;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void SetErrorDetailsLabel(System.Windows.Forms.Label value)
        {
            errorDetailsLabel = value;
        }

        internal System.Windows.Forms.Button GetTryAgainButton()
        {
            return tryAgainButton;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void SetTryAgainButton(System.Windows.Forms.Button value)
        {
            EventHandler handler = TryAgainButton_Click;
            if (tryAgainButton is object)
            {
                tryAgainButton.Click -= handler;
            }

            tryAgainButton = value;
            if (tryAgainButton is object)
            {
                tryAgainButton.Click += handler;
            }
        }

        internal System.Windows.Forms.PictureBox GetSeparator()
        {
            return separator;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void SetSeparator(System.Windows.Forms.PictureBox value)
        {
            separator = value;
        }

        internal OmniTableLayoutPanel GetStepLayout()
        {
            return stepLayout;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void SetStepLayout(OmniTableLayoutPanel value)
        {
            stepLayout = value;
        }

        internal NumeralControl GetFirstNumeral()
        {
            return firstNumeral;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void SetFirstNumeral(NumeralControl value)
        {
            firstNumeral = value;
        }

        internal OmniTableLayoutPanel GetVisitLayout()
        {
            return visitLayout;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void SetVisitLayout(OmniTableLayoutPanel value)
        {
            visitLayout = value;
        }

        internal System.Windows.Forms.LinkLabel GetWebLink()
        {
            return webLink;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void SetWebLink(System.Windows.Forms.LinkLabel value)
        {
            LinkLabelLinkClickedEventHandler handler = WebLink_LinkClicked;
            if (webLink is object)
            {
                webLink.LinkClicked -= handler;
            }

            webLink = value;
            if (webLink is object)
            {
                webLink.LinkClicked += handler;
            }
        }

        internal System.Windows.Forms.Label GetVisitLabel()
        {
            return visitLabel;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void SetVisitLabel(System.Windows.Forms.Label value)
        {
            visitLabel = value;
        }

        internal NumeralControl GetSecondNumeral()
        {
            return secondNumeral;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void SetSecondNumeral(NumeralControl value)
        {
            secondNumeral = value;
        }

        internal NumeralControl GetThirdNumeral()
        {
            return thirdNumeral;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void SetThirdNumeral(NumeralControl value)
        {
            thirdNumeral = value;
        }

        internal OmniTableLayoutPanel GetRequestLayout()
        {
            return requestLayout;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void SetRequestLayout(OmniTableLayoutPanel value)
        {
            requestLayout = value;
        }

        internal System.Windows.Forms.Label GetRequestLabel()
        {
            return requestLabel;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void SetRequestLabel(System.Windows.Forms.Label value)
        {
            requestLabel = value;
        }

        internal System.Windows.Forms.TextBox GetRequestTextBox()
        {
            return requestTextBox;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void SetRequestTextBox(System.Windows.Forms.TextBox value)
        {
            EventHandler handler = RequestTextBox_Click;
            if (requestTextBox is object)
            {
                requestTextBox.Click -= handler;
            }

            requestTextBox = value;
            if (requestTextBox is object)
            {
                requestTextBox.Click += handler;
            }
        }

        internal OmniTableLayoutPanel GetResponseLayout()
        {
            return responseLayout;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void SetResponseLayout(OmniTableLayoutPanel value)
        {
            responseLayout = value;
        }

        internal System.Windows.Forms.TextBox GetResponseTextBox()
        {
            return responseTextBox;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void SetResponseTextBox(System.Windows.Forms.TextBox value)
        {
            EventHandler handler = ResponseTextBox_TextChanged;
            if (responseTextBox is object)
            {
                responseTextBox.TextChanged -= handler;
            }

            responseTextBox = value;
            if (responseTextBox is object)
            {
                responseTextBox.TextChanged += handler;
            }
        }

        internal System.Windows.Forms.Label GetResponseLabel()
        {
            return responseLabel;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void SetResponseLabel(System.Windows.Forms.Label value)
        {
            responseLabel = value;
        }

        internal System.Windows.Forms.Button GetActivateButton()
        {
            return activateButton;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void SetActivateButton(System.Windows.Forms.Button value)
        {
            EventHandler handler = ActivateButton_Click;
            if (activateButton is object)
            {
                activateButton.Click -= handler;
            }

            activateButton = value;
            if (activateButton is object)
            {
                activateButton.Click += handler;
            }
        }

        internal System.Windows.Forms.ToolTip GetToolTip()
        {
            return toolTip;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void SetToolTip(System.Windows.Forms.ToolTip value)
        {
            toolTip = value;
        }

        public delegate void TryAgainHandler(object sender, EventArgs e);

        public delegate void LicenseActivatedHandler(object sender, EventArgs e);
    }
}
