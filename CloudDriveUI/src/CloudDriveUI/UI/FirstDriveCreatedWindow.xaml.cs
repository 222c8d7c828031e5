/*
 * Shows a summary after a drive is created, built from the CloudDriveDataInfo in the window's
 * DataContext. The constructor attaches its handlers before InitializeComponent and then registers
 * the window with the state manager, the maximize helper and WindowTracker. Through WindowTracker,
 * the window is closed when the service state turns Ready. On load it fills ListAbout with fixed
 * bullet text and adds a section that depends on the drive's encryption type. It then fixes its
 * height to the laid-out content.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using CloudDriveUI;
using CloudDriveUI.UI;
using CloudDriveUI.UI.Controls;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace CloudDriveUI.UI
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
	public sealed partial class FirstDriveCreatedWindow : Window
	{
		public FirstDriveCreatedWindow()
		{
			this.SizeChanged += this.FirstDriveCreated_SizeChanged;
			this.Loaded += this.FirstDriveCreated_Loaded;
			this.InitializeComponent();

			global::Binding.WindowStateManager.Register(this, null, null, false);
			CloudDriveUI.UI.Helpers.MaximizeFixer.Register(this);
			// This adds the window to the weakly held list whose live members are closed when the
			// service state changes to Ready.
			global::Binding.WindowTracker.Register(this);
		}

		private void FirstDriveCreated_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// DragMove needs the left mouse button to be down, which holds here because it runs
			// from a MouseLeftButtonDown handler.
			DragMove();
		}

		private void ButtonClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void FirstDriveCreated_SizeChanged(object sender, SizeChangedEventArgs e)
		{
		}

		private void FirstDriveCreated_Loaded(object sender, RoutedEventArgs e)
		{
			// This is a direct cast. A DataContext of another type throws InvalidCastException
			// here, and a null one throws when Item is read further down.
			global::CloudDriveUI.DataInfo.CloudDriveDataInfo cloudDriveDataInfo = (global::CloudDriveUI.DataInfo.CloudDriveDataInfo)base.DataContext;
			// Each top-level ListItem holds a bold heading paragraph. A nested List appended to
			// its Blocks gives the indented sub-bullets under that heading.
			global::System.Windows.Documents.ListItem listItem = new global::System.Windows.Documents.ListItem(new global::System.Windows.Documents.Paragraph(new global::System.Windows.Documents.Bold(new global::System.Windows.Documents.Run("Your new cloud drive looks and acts like a real physical hard disk:"))));
			this.ListAbout.ListItems.Add(listItem);
			global::System.Windows.Documents.List list = new global::System.Windows.Documents.List();
			list.ListItems.Add(new global::System.Windows.Documents.ListItem(new global::System.Windows.Documents.Paragraph(new global::System.Windows.Documents.Run("Save data to it."))));
			list.ListItems.Add(new global::System.Windows.Documents.ListItem(new global::System.Windows.Documents.Paragraph(new global::System.Windows.Documents.Run("Share files from it."))));
			list.ListItems.Add(new global::System.Windows.Documents.ListItem(new global::System.Windows.Documents.Paragraph(new global::System.Windows.Documents.Run("Stream media from it."))));
			list.ListItems.Add(new global::System.Windows.Documents.ListItem(new global::System.Windows.Documents.Paragraph(new global::System.Windows.Documents.Run("Use it with other applications."))));
			list.ListItems.Add(new global::System.Windows.Documents.ListItem(new global::System.Windows.Documents.Paragraph(new global::System.Windows.Documents.Run("It's up to you..."))));
			listItem.Blocks.Add(list);
			global::CloudDriveComm.Info.ProviderMetadata.ProviderMetadataBase.EncryptionTypes encryptionType = cloudDriveDataInfo.Item.EncryptionType;
			if (encryptionType == global::CloudDriveComm.Info.ProviderMetadata.ProviderMetadataBase.EncryptionTypes.Key || encryptionType == global::CloudDriveComm.Info.ProviderMetadata.ProviderMetadataBase.EncryptionTypes.Passphrase)
			{
				listItem = new global::System.Windows.Documents.ListItem(new global::System.Windows.Documents.Paragraph(new global::System.Windows.Documents.Bold(new global::System.Windows.Documents.Run("Your cloud drive is encrypted with AES encryption:"))));
				this.ListAbout.ListItems.Add(listItem);
				list = new global::System.Windows.Documents.List();
				list.ListItems.Add(new global::System.Windows.Documents.ListItem(new global::System.Windows.Documents.Paragraph(new global::System.Windows.Documents.Run("No one but you can access your data."))));
				list.ListItems.Add(new global::System.Windows.Documents.ListItem(new global::System.Windows.Documents.Paragraph(new global::System.Windows.Documents.Run("No one, not even your cloud provider can view the files on your cloud drive."))));
				listItem.Blocks.Add(list);
			}
			else if (encryptionType == global::CloudDriveComm.Info.ProviderMetadata.ProviderMetadataBase.EncryptionTypes.Obfuscate)
			{
				listItem = new global::System.Windows.Documents.ListItem(new global::System.Windows.Documents.Paragraph(new global::System.Windows.Documents.Bold(new global::System.Windows.Documents.Run("Your cloud drive is obfuscated:"))));
				this.ListAbout.ListItems.Add(listItem);
				list = new global::System.Windows.Documents.List();
				list.ListItems.Add(new global::System.Windows.Documents.ListItem(new global::System.Windows.Documents.Paragraph(new global::System.Windows.Documents.Run("The data stored at your cloud provider will look random to any casual observers."))));
				list.ListItems.Add(new global::System.Windows.Documents.ListItem(new global::System.Windows.Documents.Paragraph(new global::System.Windows.Documents.Run("(you can optionally create a new encrypted cloud drive, where only you will know the encryption key)"))));
				listItem.Blocks.Add(list);
			}
			// These two plain items are added for every drive, after any encryption section.
			this.ListAbout.ListItems.Add(new global::System.Windows.Documents.ListItem(new global::System.Windows.Documents.Paragraph(new global::System.Windows.Documents.Run("If you need more disk space, you can simply resize your cloud drive at any time."))));
			this.ListAbout.ListItems.Add(new global::System.Windows.Documents.ListItem(new global::System.Windows.Documents.Paragraph(new global::System.Windows.Documents.Run("Just like a real hard drive, you can detach your cloud drive from one computer and attach it to another, as may times as you'd like."))));
			// UpdateLayout forces a measure and arrange pass, so ActualHeight reflects the newly
			// added list content before it is read.
			base.UpdateLayout();
			// Height and MinHeight are both set to the measured height. For example, if the
			// content lays out to 420, the window opens at 420 and cannot then be shrunk below it.
			base.Height = base.ActualHeight;
			base.MinHeight = base.ActualHeight;
		}
	}
}
