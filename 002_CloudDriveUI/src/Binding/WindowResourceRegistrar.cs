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
		/// The resource named by b is looked up through the control's resource chain, and the
		/// control is bound to the logic found there. It throws when nothing is found or the
		/// resource isn't DynamicLogic.
		/// </summary>
		public static void Register(Control a, object b, global::App.Validation2.DynamicLogic c = null)
		{
			global::App.Validation2.DynamicLogic logic = a.FindResource(RuntimeHelpers.GetObjectValue(b)) as global::App.Validation2.DynamicLogic;
			if (logic == null)
			{
				throw new Exception("No logic resource found.");
			}
			logic.RegisterControl(a, c);
		}
	}
}
