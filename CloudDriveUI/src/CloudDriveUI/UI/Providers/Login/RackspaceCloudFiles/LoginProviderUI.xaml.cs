/*
 * Presents a second provider's credential form as a WPF user control, backed by a login logic
 * object stored in its resources under the key "Logic". Loading the markup in the constructor
 * drives Connect, which fills the Validation parts, a hint text block and a hyperlink, and
 * subscribes that hyperlink's Click to a handler that opens a fixed website through
 * Main.OpenWebsite. After loading, the control is registered with WindowResourceRegistrar under
 * the same key. Credentials flow in through InitializeCredentialValues or the Logic setter, and
 * both update the single resource instance in place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
namespace CloudDriveUI.UI.Providers.Login.RackspaceCloudFiles
{
	[Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public sealed class LoginProviderUI : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
	{
		/// <summary>
		/// Looked up afresh on each read with FindResource, which throws when no resource keyed
		/// "Logic" can be found from this control; the value is never stored in a field.
		/// </summary>
		internal CloudDriveUI.DataInfo.Logic.Providers.Login.RackspaceCloudFilesLoginProviderLogic Logic
		{
			get
			{
				return (CloudDriveUI.DataInfo.Logic.Providers.Login.RackspaceCloudFilesLoginProviderLogic)FindResource("Logic");
			}

			// The resource object itself is kept; only its state is overwritten from the assigned
			// object via CopyFrom, so anything bound to the resource keeps pointing at the same
			// instance.
			set
			{
				Logic.CopyFrom(value);
			}
		}
		public LoginProviderUI()
		{
			// Loading comes first so the markup and the resources it declares already exist when
			// the control is registered under the "Logic" key.
			InitializeComponent();
			global::Binding.WindowResourceRegistrar.Register(this, "Logic", null);
		}

		/// <summary>
		/// Subscribed only in Connect for id 11; the sender and event arguments are ignored, so
		/// every click opens the same site.
		/// </summary>
		private void LinkContainerName_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			Main.OpenWebsite("https://mycloud.rackspace.com");
		}

		public void InitializeCredentialValues(System.Collections.Generic.IDictionary<string, string> Values)
		{
			// Hands the dictionary straight to the logic object, which decides how keys map to
			// fields and what a missing key or a null map does.
			Logic.SetCredentialValues(Values);
		}

		[System.Runtime.CompilerServices.AccessedThroughProperty("ValidationAuthentication")]
		private CloudDriveUI.UI.Parts.Validation _ValidationAuthentication;

		internal CloudDriveUI.UI.Parts.Validation ValidationAuthentication
		{
			get
			{
				return _ValidationAuthentication;
			}

			// Synchronized makes the setter take a lock on this control instance, so assignments
			// from different threads to any of these properties do not overlap.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				_ValidationAuthentication = value;
			}
		}

		[System.Runtime.CompilerServices.AccessedThroughProperty("ValidationUserName")]
		private CloudDriveUI.UI.Parts.Validation _ValidationUserName;

		internal CloudDriveUI.UI.Parts.Validation ValidationUserName
		{
			get
			{
				return _ValidationUserName;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				_ValidationUserName = value;
			}
		}

		[System.Runtime.CompilerServices.AccessedThroughProperty("ValidationPassword")]
		private CloudDriveUI.UI.Parts.Validation _ValidationPassword;

		internal CloudDriveUI.UI.Parts.Validation ValidationPassword
		{
			get
			{
				return _ValidationPassword;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				_ValidationPassword = value;
			}
		}

		[System.Runtime.CompilerServices.AccessedThroughProperty("ValidationApiKey")]
		private CloudDriveUI.UI.Parts.Validation _ValidationApiKey;

		internal CloudDriveUI.UI.Parts.Validation ValidationApiKey
		{
			get
			{
				return _ValidationApiKey;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				_ValidationApiKey = value;
			}
		}

		[System.Runtime.CompilerServices.AccessedThroughProperty("ValidationToken")]
		private CloudDriveUI.UI.Parts.Validation _ValidationToken;

		internal CloudDriveUI.UI.Parts.Validation ValidationToken
		{
			get
			{
				return _ValidationToken;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				_ValidationToken = value;
			}
		}

		[System.Runtime.CompilerServices.AccessedThroughProperty("ValidationTenantId")]
		private CloudDriveUI.UI.Parts.Validation _ValidationTenantId;

		internal CloudDriveUI.UI.Parts.Validation ValidationTenantId
		{
			get
			{
				return _ValidationTenantId;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				_ValidationTenantId = value;
			}
		}

		[System.Runtime.CompilerServices.AccessedThroughProperty("ValidationTenantName")]
		private CloudDriveUI.UI.Parts.Validation _ValidationTenantName;

		internal CloudDriveUI.UI.Parts.Validation ValidationTenantName
		{
			get
			{
				return _ValidationTenantName;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				_ValidationTenantName = value;
			}
		}

		[System.Runtime.CompilerServices.AccessedThroughProperty("ValidationRegion")]
		private CloudDriveUI.UI.Parts.Validation _ValidationRegion;

		internal CloudDriveUI.UI.Parts.Validation ValidationRegion
		{
			get
			{
				return _ValidationRegion;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				_ValidationRegion = value;
			}
		}

		[System.Runtime.CompilerServices.AccessedThroughProperty("ValidationContainerName")]
		private CloudDriveUI.UI.Parts.Validation _ValidationContainerName;

		internal CloudDriveUI.UI.Parts.Validation ValidationContainerName
		{
			get
			{
				return _ValidationContainerName;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				_ValidationContainerName = value;
			}
		}

		[System.Runtime.CompilerServices.AccessedThroughProperty("TextBlockContainerNameHint")]
		private System.Windows.Controls.TextBlock _TextBlockContainerNameHint;

		internal System.Windows.Controls.TextBlock TextBlockContainerNameHint
		{
			get
			{
				return _TextBlockContainerNameHint;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				_TextBlockContainerNameHint = value;
			}
		}

		/// <summary>
		/// Filled in Connect together with its Click subscription; assigning a different hyperlink
		/// here later does not move that subscription to the new object.
		/// </summary>
		[System.Runtime.CompilerServices.AccessedThroughProperty("LinkContainerName")]
		private System.Windows.Documents.Hyperlink _LinkContainerName;

		internal System.Windows.Documents.Hyperlink LinkContainerName
		{
			get
			{
				return _LinkContainerName;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				_LinkContainerName = value;
			}
		}

		/// <summary>
		/// Guards InitializeComponent: once true, further calls return immediately instead of
		/// loading the markup again.
		/// </summary>
		private bool _contentLoaded;
		[System.Diagnostics.DebuggerNonUserCode(), System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (_contentLoaded)
			{
				return;
			}
			_contentLoaded = true;
			System.Uri resourceLocater = new System.Uri("/CloudDrive.UI;component/ui/providers/login/rackspacecloudfiles/loginproviderui.xaml", System.UriKind.Relative);
			System.Windows.Application.LoadComponent(this, resourceLocater);
		}
		/// <summary>
		/// Creates a delegate bound to this instance for the named handler; Delegate.CreateDelegate
		/// throws when no method by that name fits the delegate type.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode(), System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		internal System.Delegate _CreateDelegate(System.Type delegateType, string handler)
		{
			return System.Delegate.CreateDelegate(delegateType, this, handler);
		}

		/// <summary>
		/// Called by the loader once per connected element while LoadComponent runs; ids 1 to 9
		/// expect Validation parts, 10 a TextBlock and 11 a Hyperlink, and a target of the wrong
		/// type makes the cast throw InvalidCastException.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode(), System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0"), System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public void Connect(int connectionId, object target)
		{
			if (connectionId == 1)
			{
				this.ValidationAuthentication = ((CloudDriveUI.UI.Parts.Validation)(target));
			}
			else if (connectionId == 2)
			{
				this.ValidationUserName = ((CloudDriveUI.UI.Parts.Validation)(target));
			}
			else if (connectionId == 3)
			{
				this.ValidationPassword = ((CloudDriveUI.UI.Parts.Validation)(target));
			}
			else if (connectionId == 4)
			{
				this.ValidationApiKey = ((CloudDriveUI.UI.Parts.Validation)(target));
			}
			else if (connectionId == 5)
			{
				this.ValidationToken = ((CloudDriveUI.UI.Parts.Validation)(target));
			}
			else if (connectionId == 6)
			{
				this.ValidationTenantId = ((CloudDriveUI.UI.Parts.Validation)(target));
			}
			else if (connectionId == 7)
			{
				this.ValidationTenantName = ((CloudDriveUI.UI.Parts.Validation)(target));
			}
			else if (connectionId == 8)
			{
				this.ValidationRegion = ((CloudDriveUI.UI.Parts.Validation)(target));
			}
			else if (connectionId == 9)
			{
				this.ValidationContainerName = ((CloudDriveUI.UI.Parts.Validation)(target));
			}
			else if (connectionId == 10)
			{
				this.TextBlockContainerNameHint = ((System.Windows.Controls.TextBlock)(target));
			}
			else if (connectionId == 11)
			{
				this.LinkContainerName = ((System.Windows.Documents.Hyperlink)(target));
				// This is the only place the click handler is attached, and each Connect call with
				// id 11 adds one subscription to whichever hyperlink was just stored.
				this.LinkContainerName.Click += this.LinkContainerName_Click;
			}
			else
			{
				// Any id above 11 or below 1 stores nothing and only sets the loaded flag, so
				// InitializeComponent will not load the markup again.
				this._contentLoaded = true;
			}
		}
	}
}
