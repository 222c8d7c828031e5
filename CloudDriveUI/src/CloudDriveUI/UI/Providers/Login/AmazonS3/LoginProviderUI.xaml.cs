/*
 * Hosts a provider's credential form as a WPF user control whose markup is loaded from a packaged
 * resource, backed by a login logic object held in the control's resources under the key "Logic".
 * The constructor loads the markup, during which the loader calls Connect once per named element
 * to fill the Validation fields, then registers the control and key with WindowResourceRegistrar.
 * Credentials enter through InitializeCredentialValues or the Logic setter, and both update that
 * one resource instance in place rather than replacing it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
namespace CloudDriveUI.UI.Providers.Login.AmazonS3
{
	[Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public sealed class LoginProviderUI : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
	{
		/// <summary>
		/// Resolved on every read through FindResource, which throws if no resource keyed "Logic"
		/// is reachable from this control; nothing is cached in a field.
		/// </summary>
		internal CloudDriveUI.DataInfo.Logic.Providers.Login.AmazonS3LoginProviderLogic Logic
		{
			get
			{
				return (CloudDriveUI.DataInfo.Logic.Providers.Login.AmazonS3LoginProviderLogic)FindResource("Logic");
			}

			// Assigning does not swap the resource: the incoming object's state is copied into the
			// existing instance, so bindings that already captured that instance stay attached and
			// see the new values.
			set
			{
				Logic.CopyFrom(value);
			}
		}
		public LoginProviderUI()
		{
			// Runs before registration so the markup, along with any resources it declares, is in
			// place when the control is handed to the registrar.
			InitializeComponent();
			global::Binding.WindowResourceRegistrar.Register(this, "Logic", null);
		}
		/// <summary>
		/// Passes the name-to-value map unchanged to the logic object; key matching and the
		/// handling of missing keys or a null map are left to SetCredentialValues.
		/// </summary>
		public void InitializeCredentialValues(System.Collections.Generic.IDictionary<string, string> Values)
		{
			Logic.SetCredentialValues(Values);
		}

		[System.Runtime.CompilerServices.AccessedThroughProperty("ValidationUserName")]
		private CloudDriveUI.UI.Parts.Validation _ValidationUserName;

		internal CloudDriveUI.UI.Parts.Validation ValidationUserName
		{
			get
			{
				return _ValidationUserName;
			}

			// Synchronized locks on this control instance for the duration of the set, so
			// concurrent assignments through any of these setters run one at a time.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				_ValidationUserName = value;
			}
		}

		[System.Runtime.CompilerServices.AccessedThroughProperty("ValidationAccessKey")]
		private CloudDriveUI.UI.Parts.Validation _ValidationAccessKey;

		internal CloudDriveUI.UI.Parts.Validation ValidationAccessKey
		{
			get
			{
				return _ValidationAccessKey;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				_ValidationAccessKey = value;
			}
		}

		[System.Runtime.CompilerServices.AccessedThroughProperty("ValidationSecretAccessKey")]
		private CloudDriveUI.UI.Parts.Validation _ValidationSecretAccessKey;

		internal CloudDriveUI.UI.Parts.Validation ValidationSecretAccessKey
		{
			get
			{
				return _ValidationSecretAccessKey;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				_ValidationSecretAccessKey = value;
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

		[System.Runtime.CompilerServices.AccessedThroughProperty("ValidationServiceUrl")]
		private CloudDriveUI.UI.Parts.Validation _ValidationServiceUrl;

		internal CloudDriveUI.UI.Parts.Validation ValidationServiceUrl
		{
			get
			{
				return _ValidationServiceUrl;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				_ValidationServiceUrl = value;
			}
		}

		[System.Runtime.CompilerServices.AccessedThroughProperty("ValidationServiceName")]
		private CloudDriveUI.UI.Parts.Validation _ValidationServiceName;

		internal CloudDriveUI.UI.Parts.Validation ValidationServiceName
		{
			get
			{
				return _ValidationServiceName;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				_ValidationServiceName = value;
			}
		}

		[System.Runtime.CompilerServices.AccessedThroughProperty("ValidationAuthenticationRegion")]
		private CloudDriveUI.UI.Parts.Validation _ValidationAuthenticationRegion;

		internal CloudDriveUI.UI.Parts.Validation ValidationAuthenticationRegion
		{
			get
			{
				return _ValidationAuthenticationRegion;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				_ValidationAuthenticationRegion = value;
			}
		}

		/// <summary>
		/// Set on the first InitializeComponent call so any later call returns without loading the
		/// markup a second time.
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
			System.Uri resourceLocater = new System.Uri("/CloudDrive.UI;component/ui/providers/login/amazons3/loginproviderui.xaml", System.UriKind.Relative);
			System.Windows.Application.LoadComponent(this, resourceLocater);
		}
		/// <summary>
		/// Binds a handler to this instance by method name; Delegate.CreateDelegate throws if no
		/// method with that name matches the delegate's signature.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode(), System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		internal System.Delegate _CreateDelegate(System.Type delegateType, string handler)
		{
			return System.Delegate.CreateDelegate(delegateType, this, handler);
		}

		/// <summary>
		/// Called by the loader during LoadComponent with an id per named element; ids 1 to 7 each
		/// fill one Validation field, and the cast throws InvalidCastException if an element of
		/// another type arrives under one of those ids.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode(), System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0"), System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public void Connect(int connectionId, object target)
		{
			if (connectionId == 1)
			{
				this.ValidationUserName = ((CloudDriveUI.UI.Parts.Validation)(target));
			}
			else if (connectionId == 2)
			{
				this.ValidationAccessKey = ((CloudDriveUI.UI.Parts.Validation)(target));
			}
			else if (connectionId == 3)
			{
				this.ValidationSecretAccessKey = ((CloudDriveUI.UI.Parts.Validation)(target));
			}
			else if (connectionId == 4)
			{
				this.ValidationRegion = ((CloudDriveUI.UI.Parts.Validation)(target));
			}
			else if (connectionId == 5)
			{
				this.ValidationServiceUrl = ((CloudDriveUI.UI.Parts.Validation)(target));
			}
			else if (connectionId == 6)
			{
				this.ValidationServiceName = ((CloudDriveUI.UI.Parts.Validation)(target));
			}
			else if (connectionId == 7)
			{
				this.ValidationAuthenticationRegion = ((CloudDriveUI.UI.Parts.Validation)(target));
			}
			else
			{
				// An id outside 1 to 7 assigns no field and marks the content as loaded, so a
				// later InitializeComponent call returns early.
				this._contentLoaded = true;
			}
		}
	}
}
