using System.Reflection;
using System.Windows.Forms;

namespace App.Licensing2
{
	internal sealed class ControlPropertyHelper
	{
		public static bool HasProperty(Control control, string name)
		{
			return FindProperty(control, name) != null;
		}

		public static PropertyInfo FindProperty(object target, string name)
		{
			System.Type objectType = target.GetType();
			return objectType.GetProperty(name);
		}

		public static object GetPropertyValue(Control control, string name)
		{
			PropertyInfo info = FindProperty(control, name);
			object value;
			if (info == null)
			{
				value = null;
			}
			else
			{
				value = info.GetValue(control, null);
			}
			return value;
		}
	}
}
