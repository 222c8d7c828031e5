using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualBasic;

namespace Binding
{
	[global::Microsoft.VisualBasic.CompilerServices.StandardModule]
	internal sealed class WindowResourceRegistrar
	{
		/// <summary>
		/// The resource named by key is looked up through the control's resource chain, and the
		/// control is bound to the logic found there. It throws when nothing is found or the
		/// resource isn't DynamicLogic.
		/// </summary>
		public static void Register(Control control, object key, global::App.Validation2.DynamicLogic initialLogic = null)
		{
			global::App.Validation2.DynamicLogic logic = control.FindResource(RuntimeHelpers.GetObjectValue(key)) as global::App.Validation2.DynamicLogic;
			if (logic == null)
			{
				throw new Exception("No logic resource found.");
			}
			logic.RegisterControl(control, initialLogic);
		}
	}
}
