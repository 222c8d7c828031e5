// Stand-in for the maker's cloud client library: the plain window its UI stand-ins show, a text
// and a Close button.
using System.Windows;
using System.Windows.Controls;

namespace TeldeToCloudClientLibrary.UI
{
    public class InfoWindow : Window
    {
        public InfoWindow(string title, string text)
        {
            Title = title;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var close = new Button { Content = "Close", IsCancel = true, IsDefault = true, Margin = new Thickness(0, 12, 0, 0), Padding = new Thickness(16, 2, 16, 2), HorizontalAlignment = HorizontalAlignment.Right };
            close.Click += (s, e) => Close();
            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap, MaxWidth = 360 });
            panel.Children.Add(close);
            Content = panel;

            Main.Setup.InitializeWindow(this);
        }

        internal static string LinkText
        {
            get { return Main.IsLinked ? "This computer is linked to the cloud." : "This computer is not linked to the cloud."; }
        }
    }
}
