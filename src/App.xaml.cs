/*
 * Sets up the Windows Phone application shell. The constructor hooks unhandled exceptions, loads
 * the XAML and creates the root frame. When a debugger is attached, it also shows the frame-rate
 * counter and turns off idle detection. The frame becomes the visible root only after its first
 * navigation completes, and that one-time handler then detaches itself. The lifecycle handlers are
 * empty; navigation failures and unhandled exceptions only break into an attached debugger.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.IO.IsolatedStorage;

namespace djembe
{
    public partial class App : Application
    {
        public PhoneApplicationFrame RootFrame { get; private set; }

        public App()
        {
            // Registered before InitializeComponent so that exceptions raised while the XAML loads
            // also reach the handler.
            this.UnhandledException += new EventHandler<ApplicationUnhandledExceptionEventArgs>(Application_UnhandledException);
           
            InitializeComponent();

           
            InitializePhoneApplication();

           
            if (Debugger.IsAttached)
            {
                Application.Current.Host.Settings.EnableFrameRateCounter = true;

               
                // With idle detection disabled, the screen lock does not suspend the app while a
                // debugging session is running.
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }
        }

        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
        }

        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
        }

        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
        }

        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }

        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            
            if (Debugger.IsAttached)
            {
               
                Debugger.Break();
            }
        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
        
            // e.Handled is left unchanged here, so the exception continues after the debugger
            // break.
            if (Debugger.IsAttached)
            {
               
                Debugger.Break();
            }
        }

        #region Phone application initialization

        private bool phoneApplicationInitialized = false;

        private void InitializePhoneApplication()
        {
            // The flag makes a second call return early. Without it, a second call would replace
            // RootFrame and attach the handlers to a new frame.
            if (phoneApplicationInitialized)
                return;

            RootFrame = new PhoneApplicationFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            phoneApplicationInitialized = true;
        }

        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Assigning RootVisual only after the first navigation keeps the frame off screen
            // until its first page has loaded.
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Removing itself here means the RootVisual check runs once, on the first Navigated
            // event only.
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion
    }
}
