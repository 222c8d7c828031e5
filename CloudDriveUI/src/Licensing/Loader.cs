using System.Windows.Controls;

namespace License
{
	/// <summary>
	/// The busy indicator that the licence window hosts while it talks to the licence server.
	/// </summary>
	public sealed class Loader : UserControl
	{
		public Loader()
		{
			this.Content = new ProgressBar { IsIndeterminate = true, Height = 8, Width = 120 };
		}
	}
}
