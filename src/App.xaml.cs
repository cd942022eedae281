/*
 * Holds one backend client that the whole app shares; with no MOBILE_SERVICE_URL set, it points at
 * localhost:3000. On launch, the app puts a new frame in the window and navigates it to AzurePage
 * before activating the window.
 */
using Microsoft.WindowsAzure.MobileServices;
using JalvoNor.View;
using System;
using Windows.ApplicationModel.Activation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace JalvoNor
{
    sealed partial class App : Application
    {
        /// <summary>
        /// The backend's URL comes from the setting MOBILE_SERVICE_URL.
        /// </summary>
        public static MobileServiceClient MobileService = new MobileServiceClient(
            Environment.GetEnvironmentVariable("MOBILE_SERVICE_URL") ?? "http://localhost:3000");

        public App()
        {
            InitializeComponent();
        }

        protected override void OnLaunched(LaunchActivatedEventArgs e)
        {
            var rootFrame = new Frame();
            // The frame becomes the window content before navigation, so the page that Navigate
            // creates is shown inside it.
            Window.Current.Content = rootFrame;
            rootFrame.Navigate(typeof(AzurePage));
            Window.Current.Activate();
        }
    }
}
