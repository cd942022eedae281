// Plain stand-in for the UWP (Windows.*) members that the app calls: UWP does not run here and
// is not rebuilt. Dialogs and lists are written to the console, so that a run can be read there.
using System;
using System.Collections;
using System.Text.Json;
using System.Threading.Tasks;
using Windows.ApplicationModel.Activation;

namespace Windows.ApplicationModel.Activation
{
    public class LaunchActivatedEventArgs
    {
    }
}

namespace Windows.UI.Popups
{
    public class MessageDialog
    {
        private readonly string content;

        public MessageDialog(string content)
        {
            this.content = content;
        }

        /// <summary>
        /// Writes the dialog's text and closes at once.
        /// </summary>
        public Task ShowAsync()
        {
            Console.WriteLine(content);
            return Task.CompletedTask;
        }
    }
}

namespace Windows.UI.Xaml
{
    public class RoutedEventArgs : EventArgs
    {
    }

    public class FrameworkElement
    {
        public object DataContext { get; set; }
    }

    public class Window
    {
        public static Window Current { get; } = new Window();
        public FrameworkElement Content { get; set; }

        public void Activate()
        {
        }
    }

    public class Application
    {
        protected virtual void OnLaunched(LaunchActivatedEventArgs args)
        {
        }

        /// <summary>
        /// Makes the app, launches it and keeps the program running until Enter is pressed.
        /// </summary>
        public static void Start(Func<Application> createApp)
        {
            createApp().OnLaunched(new LaunchActivatedEventArgs());
            Console.ReadLine();
        }
    }
}

namespace Windows.UI.Xaml.Controls
{
    public class Page : FrameworkElement
    {
    }

    public class CheckBox : FrameworkElement
    {
    }

    public class Frame : FrameworkElement
    {
        public object Content { get; private set; }

        public bool Navigate(Type sourcePageType)
        {
            Content = Activator.CreateInstance(sourcePageType);
            return true;
        }
    }

    public class ListView : FrameworkElement
    {
        private object itemsSource;

        /// <summary>
        /// Shows each item as a line of JSON.
        /// </summary>
        public object ItemsSource
        {
            get
            {
                return itemsSource;
            }
            set
            {
                itemsSource = value;
                foreach (var item in (IEnumerable)value)
                {
                    Console.WriteLine(JsonSerializer.Serialize(item));
                }
            }
        }
    }
}
