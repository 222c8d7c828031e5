/*
 * Calling the empty Touch method forces this class to load and does nothing else.
 */
using Microsoft.VisualBasic.CompilerServices;
using System.Windows;

namespace Placeholders
{
	internal static class PlaceholderActions
    {
		#region 成员
		public static void Touch() { }
		#endregion
	}
}
