using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace CloudDriveUI.Properties
{
	[StandardModule]
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[DebuggerNonUserCode]
	[HideModuleName]
	internal static class Resources2
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(Resources2.resourceMan, null))
				{
					Resources2.resourceMan = new ResourceManager("CloudDriveUI.Resources", typeof(Resources2).Assembly);
				}
				return Resources2.resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return Resources2.resourceCulture;
			}
			set
			{
				Resources2.resourceCulture = value;
			}
		}

		internal static Bitmap Blue
		{
			get
			{
				return (Bitmap)RuntimeHelpers.GetObjectValue(Resources2.ResourceManager.GetObject("Blue", Resources2.resourceCulture));
			}
		}

		internal static Bitmap checkbox_16xLG
		{
			get
			{
				return (Bitmap)RuntimeHelpers.GetObjectValue(Resources2.ResourceManager.GetObject("checkbox_16xLG", Resources2.resourceCulture));
			}
		}

		internal static Bitmap CheckBoxList_727
		{
			get
			{
				return (Bitmap)RuntimeHelpers.GetObjectValue(Resources2.ResourceManager.GetObject("CheckBoxList_727", Resources2.resourceCulture));
			}
		}

		internal static Bitmap critical_gray_16
		{
			get
			{
				return (Bitmap)RuntimeHelpers.GetObjectValue(Resources2.ResourceManager.GetObject("critical_gray_16", Resources2.resourceCulture));
			}
		}

		internal static Bitmap DarkCyan
		{
			get
			{
				return (Bitmap)RuntimeHelpers.GetObjectValue(Resources2.ResourceManager.GetObject("DarkCyan", Resources2.resourceCulture));
			}
		}

		internal static Bitmap DarkMagenta
		{
			get
			{
				return (Bitmap)RuntimeHelpers.GetObjectValue(Resources2.ResourceManager.GetObject("DarkMagenta", Resources2.resourceCulture));
			}
		}

		internal static Bitmap DarkOrange
		{
			get
			{
				return (Bitmap)RuntimeHelpers.GetObjectValue(Resources2.ResourceManager.GetObject("DarkOrange", Resources2.resourceCulture));
			}
		}

		internal static Bitmap Green
		{
			get
			{
				return (Bitmap)RuntimeHelpers.GetObjectValue(Resources2.ResourceManager.GetObject("Green", Resources2.resourceCulture));
			}
		}

		internal static Bitmap LoginStatus_6033
		{
			get
			{
				return (Bitmap)RuntimeHelpers.GetObjectValue(Resources2.ResourceManager.GetObject("LoginStatus_6033", Resources2.resourceCulture));
			}
		}

		internal static Bitmap move_to_bottom
		{
			get
			{
				return (Bitmap)RuntimeHelpers.GetObjectValue(Resources2.ResourceManager.GetObject("move_to_bottom", Resources2.resourceCulture));
			}
		}

		internal static string OAuthLocal
		{
			get
			{
				return Resources2.ResourceManager.GetString("OAuthLocal", Resources2.resourceCulture);
			}
		}

		internal static Bitmap realvista_computergadgets_sata_hard_disk_16
		{
			get
			{
				return (Bitmap)RuntimeHelpers.GetObjectValue(Resources2.ResourceManager.GetObject("realvista_computergadgets_sata_hard_disk_16", Resources2.resourceCulture));
			}
		}

		internal static Bitmap realvista_general_close_16
		{
			get
			{
				return (Bitmap)RuntimeHelpers.GetObjectValue(Resources2.ResourceManager.GetObject("realvista_general_close_16", Resources2.resourceCulture));
			}
		}

		internal static Bitmap realvista_general_close_gray_16
		{
			get
			{
				return (Bitmap)RuntimeHelpers.GetObjectValue(Resources2.ResourceManager.GetObject("realvista_general_close_gray_16", Resources2.resourceCulture));
			}
		}

		internal static Bitmap realvista_general_down_16
		{
			get
			{
				return (Bitmap)RuntimeHelpers.GetObjectValue(Resources2.ResourceManager.GetObject("realvista_general_down_16", Resources2.resourceCulture));
			}
		}

		internal static Bitmap realvista_general_fast_forward_16
		{
			get
			{
				return (Bitmap)RuntimeHelpers.GetObjectValue(Resources2.ResourceManager.GetObject("realvista_general_fast_forward_16", Resources2.resourceCulture));
			}
		}

		internal static Bitmap realvista_general_info_16
		{
			get
			{
				return (Bitmap)RuntimeHelpers.GetObjectValue(Resources2.ResourceManager.GetObject("realvista_general_info_16", Resources2.resourceCulture));
			}
		}

		internal static Bitmap realvista_general_pause_16
		{
			get
			{
				return (Bitmap)RuntimeHelpers.GetObjectValue(Resources2.ResourceManager.GetObject("realvista_general_pause_16", Resources2.resourceCulture));
			}
		}

		internal static Bitmap realvista_general_up_yellow_16
		{
			get
			{
				return (Bitmap)RuntimeHelpers.GetObjectValue(Resources2.ResourceManager.GetObject("realvista_general_up_yellow_16", Resources2.resourceCulture));
			}
		}

		internal static Bitmap realvista_general_window_16
		{
			get
			{
				return (Bitmap)RuntimeHelpers.GetObjectValue(Resources2.ResourceManager.GetObject("realvista_general_window_16", Resources2.resourceCulture));
			}
		}

		internal static Bitmap Red
		{
			get
			{
				return (Bitmap)RuntimeHelpers.GetObjectValue(Resources2.ResourceManager.GetObject("Red", Resources2.resourceCulture));
			}
		}

		internal static Bitmap WebServer_16
		{
			get
			{
				return (Bitmap)RuntimeHelpers.GetObjectValue(Resources2.ResourceManager.GetObject("WebServer_16", Resources2.resourceCulture));
			}
		}

		internal static Bitmap Workflow_16xLG
		{
			get
			{
				return (Bitmap)RuntimeHelpers.GetObjectValue(Resources2.ResourceManager.GetObject("Workflow_16xLG", Resources2.resourceCulture));
			}
		}
	}
}
