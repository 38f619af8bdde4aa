// Stand-in for the Windows Phone device: Microsoft.Phone's types, the app's settings store and the
// phone itself, which starts the app and turns typed lines into taps.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : Page
    {
    }

    public class PhoneApplicationFrame : FrameworkElement
    {
        internal static PhoneApplicationFrame Created;
        internal PhoneApplicationPage Content;
        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        public PhoneApplicationFrame()
        {
            Created = this;
        }

        // Creates the page of the x:Class in the app's XAML of that name; a failure ends the run.
        internal void Navigate(string page)
        {
            // Unlike the platform frame's Navigate, which takes a Uri and returns a bool, this
            // loads the page at once from the XAML resource the string names.
            try
            {
                Assembly app = Application.Current.GetType().Assembly;
                XElement xaml = XElement.Load(app.GetManifestResourceStream(page));
                Content = (PhoneApplicationPage)Activator.CreateInstance(app.GetType(xaml.Attribute(XName.Get("Class", "http://schemas.microsoft.com/winfx/2006/xaml")).Value));
            }
            catch (Exception exception)
            {
                NavigationFailedEventArgs e = new NavigationFailedEventArgs();
                if (NavigationFailed != null) NavigationFailed(this, e);
                Console.Error.WriteLine("Navigation to " + page + " failed: " + exception.GetBaseException());
                Environment.Exit(1);
            }
            // Navigated gets empty NavigationEventArgs, with no Content or Uri, unlike the
            // platform's, which report the page reached.
            if (Navigated != null) Navigated(this, new NavigationEventArgs());
        }
    }
}

namespace Microsoft.Phone.Shell
{
    /// <summary>
    /// Only Disabled is declared here, whereas the platform's IdleDetectionMode also has Enabled.
    /// </summary>
    public enum IdleDetectionMode
    {
        Disabled
    }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Only Launching and Closing exist here; the platform's service also has Activated and
    /// Deactivated events, which this stub does not declare.
    /// </summary>
    public class PhoneApplicationService
    {
        public static PhoneApplicationService Current { get; private set; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ClosingEventArgs> Closing;

        public PhoneApplicationService()
        {
            Current = this;
        }

        internal void RaiseLaunching()
        {
            if (Launching != null) Launching(this, new LaunchingEventArgs());
        }

        internal void RaiseClosing()
        {
            if (Closing != null) Closing(this, new ClosingEventArgs());
        }
    }
}

namespace System.IO.IsolatedStorage
{
    // Keeps the app's settings in a file in its folder: read on first use, written by Save.
    public class IsolatedStorageSettings
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "ApplicationSettings.xml");
        static readonly DataContractSerializer serializer = new DataContractSerializer(typeof(Dictionary<string, object>));
        static IsolatedStorageSettings applicationSettings;
        Dictionary<string, object> values = new Dictionary<string, object>();

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                if (applicationSettings == null)
                {
                    applicationSettings = new IsolatedStorageSettings();
                    if (File.Exists(file))
                    {
                        using (FileStream stream = File.OpenRead(file))
                        {
                            applicationSettings.values = (Dictionary<string, object>)serializer.ReadObject(stream);
                        }
                    }
                }
                return applicationSettings;
            }
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            object stored;
            bool found = values.TryGetValue(key, out stored) && stored is T;
            value = found ? (T)stored : default(T);
            return found;
        }

        public void Add(string key, object value)
        {
            values.Add(key, value);
        }

        public void Save()
        {
            using (FileStream stream = File.Create(file))
            {
                serializer.WriteObject(stream, values);
            }
        }
    }
}

namespace WindowsPhone
{
    // The phone: starts the app's dll, then reads "tap NAME" and "back" lines.
    public static class Phone
    {
        static int Main(string[] args)
        {
            Assembly app = Assembly.LoadFrom(args[0]);
            string manifest = Path.Combine(Path.GetDirectoryName(app.Location), "Properties", "WMAppManifest.xml");
            string page = XElement.Load(manifest).Descendants("DefaultTask").First().Attribute("NavigationPage").Value;
            Guard(delegate { Activator.CreateInstance(app.GetTypes().First(type => type.IsSubclassOf(typeof(Application)))); });
            Guard(delegate { PhoneApplicationService.Current.RaiseLaunching(); });
            PhoneApplicationFrame frame = PhoneApplicationFrame.Created;
            Guard(delegate { frame.Navigate(page); });
            Guard(delegate { frame.Content.RaiseLoaded(); });
            Console.WriteLine("Tap: " + string.Join(" ", frame.Content.Names.Where(name => name.Value.TakesTaps).Select(name => name.Key)));
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "back")
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                UIElement element;
                if (words.Length == 2 && words[0] == "tap" && frame.Content.Names.TryGetValue(words[1], out element))
                {
                    Guard(delegate { element.RaiseTap(); });
                }
                else
                {
                    Console.WriteLine("Type tap NAME or back");
                }
            }
            Guard(delegate { PhoneApplicationService.Current.RaiseClosing(); });
            IsolatedStorageSettings.ApplicationSettings.Save();
            return 0;
        }

        // An exception from the app goes to Application.UnhandledException and ends it unless handled.
        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                if (Application.Current == null || !Application.Current.RaiseUnhandledException())
                {
                    Console.Error.WriteLine("Unhandled exception: " + exception.GetBaseException());
                    Environment.Exit(1);
                }
            }
        }
    }
}
