/*
 * Shows a drive's newly created encryption key or passphrase and lets the user print it or save it
 * as XPS, text, PDF or PNG, and counts the step as done only after one of those succeeds.
 * SetEncryptionCredentialsState supplies the credentials, and every display property, document
 * builder and save path reads them back from the same state store. A successful print or save sets
 * a shared flag, which changes the matching check icon and satisfies the weak validation. Giving
 * it new credentials clears both flags, so the new ones must be backed up again.
 */
namespace CloudDriveUI.DataInfo.Logic
{
    using App.Validation2;
    using CacheModels;
    using CloudDriveComm.Info.ProviderMetadata;
    using CloudDriveDialogs;
    using CloudDriveUI;
    using CloudDriveUI.My.Resources;
    using CloudDriveUI.UI;
    using CloudDriveUI.UI.Docs;
    using CloudDriveUI.UI.Parts;
    using CoveNative.Extensions;
    using CoveUtil;
    using Microsoft.VisualBasic.CompilerServices;
    using Microsoft.Win32;
    using PdfSharp.Xps;
    using System;
    using System.IO;
    using System.IO.Packaging;
    using System.Linq;
    using System.Printing;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Xps;
    using System.Windows.Xps.Packaging;

    internal sealed partial class BackupCredentialsLogic : ValidatedControlLogic<BackupCredentials, DriveState>
    {
        /// <summary>
        /// Each property key is the string name of its property, used as the key for GetValue,
        /// SetValue and AddIfAbsent in the state store.
        /// </summary>
        static BackupCredentialsLogic()
        {
            TitleTextProperty = "TitleText";
            CredentialsTextProperty = "CredentialsText";
            IsCredentialsTextVisibleProperty = "IsCredentialsTextVisible";
            EncryptionCredentialsStateProperty = "EncryptionCredentialsState";
            IsPrintedProperty = "IsPrinted";
            IsSavedProperty = "IsSaved";
        }

        public BackupCredentialsLogic() :
            base()
        {
            // Both constructors hook the same handler, so the weak check runs however the control
            // was built.
            this.ValidateWeak += BackupCredentialsLogic_ValidateWeak;
        }

        public BackupCredentialsLogic(DriveState InitialState) :
            base(InitialState)
        {
            this.ValidateWeak += BackupCredentialsLogic_ValidateWeak;
        }

        protected override void InitializeUI()
        {
            // Assigning through the _ButtonPrint and _ButtonSave properties attaches their click
            // handlers as well as storing the buttons.
            this._ButtonPrint = this.Control.ButtonPrint;
            this._ButtonSave = this.Control.ButtonSaveToExternal;

            // AddIfAbsent keeps any flag already held in the state and only sets a false default
            // when none exists.
            AddIfAbsent<bool>(IsPrintedProperty, false);
            AddIfAbsent<bool>(IsSavedProperty, false);
        }

        /// <summary>
        /// Stores new credentials and resets the backup flags, but only when State is a different
        /// object from the one already stored. Passing the same instance again is a no-op and keeps
        /// the printed and saved flags.
        /// </summary>
        public void SetEncryptionCredentialsState(EncryptionCredentialsLogic.EncryptionCredentialsState State)
        {
            if (!ReferenceEquals(GetValue<EncryptionCredentialsLogic.EncryptionCredentialsState>(EncryptionCredentialsStateProperty), State))
            {
                SetValue<EncryptionCredentialsLogic.EncryptionCredentialsState>(EncryptionCredentialsStateProperty, State);

                // Any earlier print or save belongs to the old credentials, so both flags drop
                // back to false and validation fails again.
                SetValue<bool>(IsPrintedProperty, false);
                SetValue<bool>(IsSavedProperty, false);

                SetValue<bool>(IsCredentialsTextVisibleProperty, State.IsCredentialVisible);

                // OnChanged runs once, after all the values are set, so listeners see the full new
                // state.
                this.OnChanged();
            }
        }
        
        /// <summary>
        /// Empty until credentials are set; afterwards the heading follows the encryption type, and
        /// anything that is not Key gets the passphrase wording.
        /// </summary>
        public string TitleText
        {
            get
            {
                switch (this.GetValue<EncryptionCredentialsLogic.EncryptionCredentialsState>(EncryptionCredentialsStateProperty))
                {
                    case null:
                        return "";

                    default:
                        if (this.GetValue<EncryptionCredentialsLogic.EncryptionCredentialsState>(EncryptionCredentialsStateProperty).EncryptionType == ProviderMetadataBase.EncryptionTypes.Key)
                        {
                            return "Don't lose your key:";
                        }

                        return "Don't lose your password phrase:";
                }
            }
        }

        /// <summary>
        /// Empty when no credentials are stored, so bindings can read it before
        /// SetEncryptionCredentialsState is called.
        /// </summary>
        public string CredentialsText
        {
            get
            {
                switch (this.GetValue<EncryptionCredentialsLogic.EncryptionCredentialsState>(EncryptionCredentialsStateProperty))
                {
                    case null:
                        return "";

                    default:
                        if (this.GetValue<EncryptionCredentialsLogic.EncryptionCredentialsState>(EncryptionCredentialsStateProperty).EncryptionType == ProviderMetadataBase.EncryptionTypes.Key)
                        {
                            // A key is shown in its hex text form, and a passphrase is shown
                            // as entered.
                            return new AccessKey(this.GetValue<EncryptionCredentialsLogic.EncryptionCredentialsState>(EncryptionCredentialsStateProperty).Key).ToText();
                        }

                        return this.GetValue<EncryptionCredentialsLogic.EncryptionCredentialsState>(EncryptionCredentialsStateProperty).Phrase;
                }
            }
        }

        /// <summary>
        /// Shows the filled check image once a print has succeeded and the dimmed one before that.
        /// </summary>
        public ImageSource PrintIcon
        {
            get
            {
                ImageSource SaveIcon;
                if (this.GetValue<bool>(IsPrintedProperty))
                {
                    SaveIcon = Main.GetImageSource("check_24.png");
                }
                else
                {
                    SaveIcon = Main.GetImageSource("check_d_24.png");
                }
                return SaveIcon;
            }
        }

        /// <summary>
        /// Same rule as PrintIcon, driven by the saved flag that any successful file export sets.
        /// </summary>
        public ImageSource SaveIcon
        {
            get
            {
                ImageSource SaveIcon;
                if (this.GetValue<bool>(IsSavedProperty))
                {
                    SaveIcon = Main.GetImageSource("check_24.png");
                }
                else
                {
                    SaveIcon = Main.GetImageSource("check_d_24.png");
                }
                return SaveIcon;
            }
        }

        /// <summary>
        /// Builds an unshown WPF page for printing or export, picking the key layout or the
        /// passphrase layout. The credentials state must already be set, because t is dereferenced
        /// without a null check.
        /// </summary>
        private Page GetCredentialDoc()
        {
            EncryptionCredentialsLogic.EncryptionCredentialsState t = this.GetValue<EncryptionCredentialsLogic.EncryptionCredentialsState>(EncryptionCredentialsStateProperty);
            // The key layout carries both text forms of the key, while the passphrase layout
            // carries the phrase and its salt as uppercase hex. The drive UID is uppercased and
            // any surrounding braces are trimmed, so "{ab-12}" becomes "AB-12".
            if (t.EncryptionType == ProviderMetadataBase.EncryptionTypes.Key)
            {
                return new EncryptionKeys()
                {
                    DataContext = new EncryptionKeys.Model()
                    {
                        Created = t.CreatedAtUtc.ToLocalTime(),
                        DriveName = base.InitialState.DriveName,
                        DriveUid = base.InitialState.DriveUid.ToString().ToUpperInvariant().Trim(new char[] { '{', '}' }),
                        DriveSize = base.InitialState.DriveSize,
                        HexKey = new AccessKey(t.Key).ToText(),
                        LatinKey = new AccessKey(t.Key).ToShortText(),
                        Provider = base.InitialState.ProviderName
                    }
                };
            }
            return new EncryptionPassphrase()
            {
                DataContext = new EncryptionPassphrase.Model()
                {
                    Created = t.CreatedAtUtc.ToLocalTime(),
                    DriveName = base.InitialState.DriveName,
                    DriveUid = base.InitialState.DriveUid.ToString().ToUpperInvariant().Trim(new char[] { '{', '}' }),
                    DriveSize = base.InitialState.DriveSize,
                    Passphrase = t.Phrase,
                    Salt = Str.HexFromBytes(t.PhraseSalt, 0, 0).ToUpperInvariant(),
                    Provider = base.InitialState.ProviderName
                }
            };
        }

        /// <summary>
        /// Produces the plain-text form of the same facts the page shows, used only by the .txt
        /// export.
        /// </summary>
        private string GetCredentialTxt()
        {
            StringWriter SW = new StringWriter();
            SW.WriteLine("------------------------------------------------------------------------");
            SW.WriteLine("|                         TeldeTo CloudDrive                         |");
            SW.WriteLine("------------------------------------------------------------------------");
            SW.WriteLine("|                  Full drive encryption credentials                   |");
            SW.WriteLine("------------------------------------------------------------------------");
            SW.WriteLine();
            EncryptionCredentialsLogic.EncryptionCredentialsState t = this.GetValue<EncryptionCredentialsLogic.EncryptionCredentialsState>(EncryptionCredentialsStateProperty);
            // Both branches write identical drive lines, and only the credential block after
            // Created differs.
            if (t.EncryptionType == ProviderMetadataBase.EncryptionTypes.Key)
            {
                SW.WriteLine("* Provider: {0}", base.InitialState.ProviderName);
                SW.WriteLine();
                SW.WriteLine("* Drive name: {0}", base.InitialState.DriveName);
                SW.WriteLine();
                SW.WriteLine("* Drive UID: {0}", base.InitialState.DriveUid.ToString().ToUpperInvariant().Trim(new char[] { '{', '}' }));
                SW.WriteLine();
                SW.WriteLine("* Drive size: {0}", base.InitialState.DriveSize);
                SW.WriteLine();
                SW.WriteLine("* Created: {0}", t.CreatedAtUtc.ToLocalTime());
                SW.WriteLine();
                SW.WriteLine("* Key (hex variant):");
                SW.WriteLine("  " + new AccessKey(t.Key).ToText());
                SW.WriteLine();
                SW.WriteLine("* Key (latin variant):");
                SW.WriteLine("  " + new AccessKey(t.Key).ToShortText());
            }
            else
            {
                SW.WriteLine("* Provider: {0}", base.InitialState.ProviderName);
                SW.WriteLine();
                SW.WriteLine("* Drive name: {0}", base.InitialState.DriveName);
                SW.WriteLine();
                SW.WriteLine("* Drive UID: {0}", base.InitialState.DriveUid.ToString().ToUpperInvariant().Trim(new char[] { '{', '}' }));
                SW.WriteLine();
                SW.WriteLine("* Drive size: {0}", base.InitialState.DriveSize);
                SW.WriteLine();
                SW.WriteLine("* Created: {0}", t.CreatedAtUtc.ToLocalTime());
                SW.WriteLine();
                SW.WriteLine("* Passphrase:");
                SW.WriteLine("  " + t.Phrase);
                SW.WriteLine();
                SW.WriteLine("* Salt:");
                // The uppercase hex salt is split over two lines, with the first 0x44 (68)
                // characters on the first. Substring throws ArgumentOutOfRangeException if the hex
                // is shorter than 68 characters, and SaveTxt's catch shows that as an error.
                SW.WriteLine("  " + Str.HexFromBytes(t.PhraseSalt, 0, 0).ToUpperInvariant().Substring(0, 0x44));
                SW.WriteLine("  " + Str.HexFromBytes(t.PhraseSalt, 0, 0).ToUpperInvariant().Substring(0x44));
            }
            SW.WriteLine();
            SW.WriteLine("************************************************************************");
            SW.WriteLine("*                           -= IMPORTANT =-                            *");
            SW.WriteLine("*                                                                      *");
            SW.WriteLine("* Do not lose this document. Without your encryption credentials, the  *");
            SW.WriteLine("* data on your cloud drive will be permanently lost.                   *");
            SW.WriteLine("*                                                                      *");
            SW.WriteLine("************************************************************************");
            return SW.ToString();
        }

        /// <summary>
        /// Prints the credential page on the printer chosen in the dialog. Cancel or closing the
        /// dialog returns false or null and does nothing.
        /// </summary>
        private void _ButtonPrint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Nullable<bool> Result;
                PrintDialog PD = new PrintDialog();
                Result = PD.ShowDialog();
                if ((Result.HasValue && Result.Value))
                {
                    // The page is never shown in a window, so it must be sized, measured and
                    // arranged by hand before PrintVisual can render it.
                    Page D = this.GetCredentialDoc();

                    // The printer's imageable area for the chosen ticket sets both the page size
                    // and its offset, so content is laid out inside the printable margins.
                    PrintCapabilities PC = PD.PrintQueue.GetPrintCapabilities(PD.PrintTicket);
                    D.Width = PC.PageImageableArea.ExtentWidth;
                    D.Height = PC.PageImageableArea.ExtentHeight;
                    Size S = new Size(PC.PageImageableArea.ExtentWidth, PC.PageImageableArea.ExtentHeight);
                    D.Measure(S);
                    D.Arrange(new Rect(new Point(PC.PageImageableArea.OriginWidth, PC.PageImageableArea.OriginHeight), S));
                    PD.PrintVisual(D, "Encryption key");

                    // Reached only when PrintVisual returned without throwing; an exception skips
                    // this line and leaves the flag false.
                    this.SetValue<bool>(IsPrintedProperty, true);
                }
            }
            catch (Exception ex)
            {
                MessageDialogs.ShowError(ResourceUI.General_ErrorPerformingAction, ex);
            }
        }

        /// <summary>
        /// Asks for a destination and format, then sends the work to the matching Save method. Each
        /// save method catches and reports its own errors.
        /// </summary>
        private void _ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog SaveFile = new SaveFileDialog();
            // The default name is the drive name, or the provider name when the drive name is
            // blank, then the size and the current UTC time. For example, a drive named "Docs"
            // with size 50 gives "Docs - 50 (yyyyMMddHHmmssZ)", with the timestamp filled in.
            SaveFile.FileName = string.Format("{0} - {1} ({2:yyyyMMddHHmmss}Z)", (!string.IsNullOrWhiteSpace(base.InitialState.DriveName) ? base.InitialState.DriveName : base.InitialState.ProviderName), base.InitialState.DriveSize, DateTime.UtcNow);
            // FilterIndex is 1-based, so 3 preselects the PDF entry in the filter list below.
            SaveFile.FilterIndex = 3;
            SaveFile.Filter = "XPS Document|*.xps|Text File|*.txt|PDF File|*.pdf|PNG Image File|*.png";
            SaveFile.OverwritePrompt = true;

            Nullable<bool> Result = SaveFile.ShowDialog();
            if (Result.HasValue && Result.Value)
            {
                // Finds the drive whose root name starts the chosen path. A path matching no drive
                // yields null and skips the confirmation.
                DriveInfo DI = DriveInfo.GetDrives().SingleOrDefault((D) => SaveFile.FileName.StartsWith(D.Name));
                // Saving to a fixed local disk needs confirmation from ConfirmDialog.Show().
                // Non-fixed drives, or paths with no matching drive, go straight through.
                if ((DI == null) || (DI.DriveType != System.IO.DriveType.Fixed) || ConfirmDialog.Show())
                {
                    // After the dialog closes, FilterIndex holds the filter the user picked, not
                    // the typed extension. A value outside 1 to 4 saves nothing.
                    switch (SaveFile.FilterIndex)
                    {
                        case 1:
                            this.SaveXps(SaveFile);
                            break;

                        case 2:
                            this.SaveTxt(SaveFile);
                            break;

                        case 3:
                            this.SavePdf(SaveFile);
                            break;

                        case 4:
                            this.SavePng(SaveFile);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Renders the credential page to a PNG of the same pixel size as the layout size.
        /// </summary>
        private void SavePng(SaveFileDialog SaveFile)
        {
            try
            {
                Page D = this.GetCredentialDoc();
                // The same 816 by 1056 size is used by the PNG, PDF and XPS exports, so all three
                // produce the same layout.
                D.Width = 816.0;
                D.Height = 1056.0;
                D.UpdateLayout();

                // The content is taken off the page so it can be rendered on its own. It no longer
                // inherits the page's DataContext, so the DataContext is copied across.
                FrameworkElement F = (FrameworkElement)D.Content;
                D.Content = null;
                F.DataContext = D.DataContext;
                F.Width = D.Width;
                F.Height = D.Height;
                F.UpdateLayout();

                Size S = new Size(F.Width, F.Height);
                F.Measure(S);
                F.Arrange(new Rect(0.0, 0.0, S.Width, S.Height));

                // At 96 DPI one device-independent unit maps to one pixel, so the bitmap is 816 by
                // 1056 pixels. The checked casts throw OverflowException on sizes too large for
                // int.
                RenderTargetBitmap B = new RenderTargetBitmap(checked((int)Math.Round(F.Width)), checked((int)Math.Round(F.Height)), 96.0, 96.0, PixelFormats.Pbgra32);
                DrawingVisual DV = new DrawingVisual();

                using (DrawingContext DC = DV.RenderOpen())
                {
                    // Pbgra32 starts fully transparent, so a white rectangle is drawn first and
                    // the content, painted with a VisualBrush, goes on top.
                    DC.DrawRectangle(new SolidColorBrush(Colors.White), null, new Rect(new Point(), S));
                    DC.DrawRectangle(new VisualBrush(F), null, new Rect(new Point(), S));
                    DC.Close();
                }

                B.Render(DV);

                PngBitmapEncoder PNG = new PngBitmapEncoder();
                PNG.Frames.Add(BitmapFrame.Create(B));

                string FileName = SaveFile.FileName.GetFullPathName();
                using (FileStream F2 = File.OpenWrite(FileName))
                {
                    PNG.Save(F2);
                    // Flush(true) asks the OS to write the file's buffers through to disk before
                    // the stream closes.
                    F2.Flush(true);
                    F2.Close();
                }

                // The drive extensions then flush the whole volume's buffers, so the file is more
                // likely to be on the medium when the flag is set.
                string Drive = FileName.GetDrive();
                if (!string.IsNullOrEmpty(Drive))
                {
                    Drive.MakeDevicePath().FlushFileBuffers();
                }

                this.SetValue<bool>(IsSavedProperty, true);
            }
            catch (Exception ex)
            {
                MessageDialogs.ShowError(ResourceUI.General_ErrorPerformingAction, ex);
            }
        }

        /// <summary>
        /// Builds the same fixed page as SaveXps, but writes the XPS into memory and has PdfSharp's
        /// XpsConverter turn it into the PDF file.
        /// </summary>
        private void SavePdf(SaveFileDialog SaveFile)
        {
            try
            {
                Page D = this.GetCredentialDoc();
                D.Width = 816.0;
                D.Height = 1056.0;
                D.UpdateLayout();

                // A FixedDocument needs a FixedPage inside a PageContent, so the page's content is
                // detached and reparented into that chain.
                FixedPage D2 = new FixedPage();
                D2.Width = D.Width;
                D2.Height = D.Height;
                FrameworkElement F = (FrameworkElement)D.Content;
                D.Content = null;
                F.DataContext = D.DataContext;
                F.Width = D.Width;
                F.Height = D.Height;
                F.UpdateLayout();
                D2.Children.Add(F);
                D2.UpdateLayout();

                PageContent P = new PageContent();
                ((IAddChild)P).AddChild(D2);

                FixedDocument D3 = new FixedDocument();
                D3.Pages.Add(P);

                MemoryStream MS = new MemoryStream();
                Package XpsPackage = Package.Open(MS, FileMode.Create);
                XpsDocument XD = new XpsDocument(XpsPackage);
                XpsDocumentWriter XDW = XpsDocument.CreateXpsDocumentWriter(XD);
                XDW.Write(D3);
                // The XPS document and package are closed before conversion so that their content
                // has been written out to MS.
                XD.Close();
                XpsPackage.Close();

                string FileName = SaveFile.FileName.GetFullPathName();
                XpsConverter.Convert(PdfSharp.Xps.XpsModel.XpsDocument.Open(MS), FileName, 0);

                string Drive = FileName.GetDrive();
                if (!string.IsNullOrEmpty(Drive))
                {
                    Drive.MakeDevicePath().FlushFileBuffers();
                }

                this.SetValue<bool>(IsSavedProperty, true);
            }
            catch (Exception ex)
            {
                MessageDialogs.ShowError(ResourceUI.General_ErrorPerformingAction, ex);
            }
        }

        /// <summary>
        /// Writes the text layout from GetCredentialTxt to the chosen path. Unlike the other
        /// exports, it does not flush the drive.
        /// </summary>
        private void SaveTxt(SaveFileDialog SaveFile)
        {
            try
            {
                File.WriteAllText(SaveFile.FileName, this.GetCredentialTxt());
                this.SetValue<bool>(IsSavedProperty, true);
            }
            catch (Exception ex)
            {
                MessageDialogs.ShowError(ResourceUI.General_ErrorPerformingAction, ex);
            }
        }

        /// <summary>
        /// Writes the credential page as a single-page XPS file at the chosen path, then flushes
        /// the drive before marking the step saved.
        /// </summary>
        private void SaveXps(SaveFileDialog SaveFile)
        {
            try
            {
                Page D = this.GetCredentialDoc();
                D.Width = 816.0;
                D.Height = 1056.0;
                D.UpdateLayout();

                FixedPage D2 = new FixedPage();
                D2.Width = D.Width;
                D2.Height = D.Height;
                // As in SavePdf, the content moves from the sized Page into a FixedPage, keeping
                // its DataContext by copying it across.
                FrameworkElement F = (FrameworkElement)D.Content;
                D.Content = null;
                F.DataContext = D.DataContext;
                F.Width = D.Width;
                F.Height = D.Height;
                F.UpdateLayout();
                D2.Children.Add(F);
                D2.UpdateLayout();

                PageContent P = new PageContent();
                ((IAddChild)P).AddChild(D2);

                FixedDocument D3 = new FixedDocument();
                D3.Pages.Add(P);

                string FileName = SaveFile.FileName.GetFullPathName();
                XpsDocument XD = new XpsDocument(FileName, FileAccess.Write);
                XpsDocumentWriter XDW = XpsDocument.CreateXpsDocumentWriter(XD);
                XDW.Write(D3);
                XD.Close();

                string Drive = FileName.GetDrive();
                if (!string.IsNullOrEmpty(Drive))
                {
                    Drive.MakeDevicePath().FlushFileBuffers();
                }

                this.SetValue<bool>(IsSavedProperty, true);
            }
            catch (Exception ex)
            {
                MessageDialogs.ShowError(ResourceUI.General_ErrorPerformingAction, ex);
            }
        }

        /// <summary>
        /// Weak validation fails until the credentials have been printed or saved at least once
        /// since they were last set.
        /// </summary>
        private void BackupCredentialsLogic_ValidateWeak(object sender, ValidateEventArgs e)
        {
            if (!(this.GetValue<bool>(IsPrintedProperty) || this.GetValue<bool>(IsSavedProperty)))
            {
                e.Result.IsValid = false;
            }
        }

        /// <summary>
        /// The setter detaches the click handler from the old button before attaching it to the new
        /// one, so swapping buttons never leaves two subscriptions. A fresh delegate still removes
        /// the old one, because delegates compare equal by target and method. Synchronized locks on
        /// this instance while the swap runs.
        /// </summary>
        private Button _ButtonPrint
        {
            get
            {
                return this.__ButtonPrint;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                RoutedEventHandler handler = new RoutedEventHandler(this._ButtonPrint_Click);
                Button buttonPrint = this.__ButtonPrint;
                if (buttonPrint != null)
                {
                    buttonPrint.Click -= handler;
                }
                this.__ButtonPrint = value;
                buttonPrint = this.__ButtonPrint;
                if (buttonPrint != null)
                {
                    buttonPrint.Click += handler;
                }
            }
        }

        /// <summary>
        /// Same wiring pattern as _ButtonPrint, binding the Save button to _ButtonSave_Click.
        /// </summary>
        private Button _ButtonSave
        {
            get
            {
                return this.__ButtonSave;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                RoutedEventHandler handler = new RoutedEventHandler(this._ButtonSave_Click);
                Button buttonSave = this.__ButtonSave;
                if (buttonSave != null)
                {
                    buttonSave.Click -= handler;
                }
                this.__ButtonSave = value;
                buttonSave = this.__ButtonSave;
                if (buttonSave != null)
                {
                    buttonSave.Click += handler;
                }
            }
        }
    }
}
