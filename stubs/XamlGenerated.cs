// Stand-in for what the UWP XAML compiler would generate from App.xaml and AzurePage.xaml.
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace JalvoNor
{
    partial class App
    {
        private void InitializeComponent()
        {
        }

        private static void Main()
        {
            Application.Start(() => new App());
        }
    }
}

namespace JalvoNor.View
{
    partial class AzurePage
    {
        internal ListView ListItems;

        private void InitializeComponent()
        {
            ListItems = new ListView();
        }
    }
}
