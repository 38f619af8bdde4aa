// Stand-in for Silverlight's System.Windows on the phone: only the members djembe uses; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;
using System.Windows.Input;

namespace System.Windows
{
    public class Application
    {
        public static Application Current { get; private set; }
        public SilverlightHost Host { get; } = new SilverlightHost();
        public UIElement RootVisual { get; set; }
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public Application()
        {
            Current = this;
        }

        protected void InitializeComponent()
        {
            LoadComponent(this);
        }

        internal bool RaiseUnhandledException()
        {
            ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs();
            if (UnhandledException != null) UnhandledException(this, e);
            return e.Handled;
        }

        // Creates the objects that the component's XAML declares, names them and hooks each event
        // attribute to the component's method of that name.
        public static Dictionary<string, UIElement> LoadComponent(object component)
        {
            // Silverlight's LoadComponent takes the XAML's Uri and returns nothing; this one finds
            // the XAML by the component's type name and returns the named elements.
            Dictionary<string, UIElement> names = new Dictionary<string, UIElement>();
            Assembly assembly = component.GetType().Assembly;
            Load(XElement.Load(assembly.GetManifestResourceStream(component.GetType().Name + ".xaml")), component, component, names);
            return names;
        }

        static void Load(XElement element, object target, object component, Dictionary<string, UIElement> names)
        {
            // Only Name and event attributes take effect here; Silverlight's parser also sets
            // property values, which this stub ignores.
            foreach (XAttribute attribute in element.Attributes())
            {
                EventInfo info = target.GetType().GetEvent(attribute.Name.LocalName);
                if (attribute.Name.LocalName == "Name")
                {
                    names[attribute.Value] = target as UIElement;
                }
                else if (info != null)
                {
                    info.AddEventHandler(target, Delegate.CreateDelegate(info.EventHandlerType, component, attribute.Value));
                }
            }
            foreach (XElement child in element.Elements())
            {
                // A property element such as Grid.RowDefinitions holds objects of its owner.
                Load(child, child.Name.LocalName.Contains(".") ? target : Create(child.Name), component, names);
            }
        }

        static object Create(XName name)
        {
            string space = name.NamespaceName;
            Type type = space.StartsWith("clr-namespace:") ? typeof(Application).Assembly.GetType(space.Substring(14, space.IndexOf(';') - 14) + "." + name.LocalName) : null;
            // An element whose type is not found becomes a plain FrameworkElement, where
            // Silverlight's parser would fail.
            return type != null ? Activator.CreateInstance(type) : new FrameworkElement();
        }
    }

    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }

    public class UIElement
    {
        public event EventHandler<GestureEventArgs> Tap;

        internal bool TakesTaps
        {
            get { return Tap != null; }
        }

        internal void RaiseTap()
        {
            if (Tap != null) Tap(this, new GestureEventArgs());
        }
    }

    public class FrameworkElement : UIElement
    {
        public event EventHandler<RoutedEventArgs> Loaded;

        internal void RaiseLoaded()
        {
            if (Loaded != null) Loaded(this, new RoutedEventArgs());
        }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public enum MessageBoxButton
    {
        OK
    }

    public enum MessageBoxResult
    {
        None,
        OK
    }

    public static class MessageBox
    {
        // An empty line or "ok" is OK; "back" or the end of input is the Back key.
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine(caption + ": " + messageBoxText);
            string line = (Console.ReadLine() ?? "back").Trim();
            return line == "" || line == "ok" ? MessageBoxResult.OK : MessageBoxResult.None;
        }
    }
}

namespace System.Windows.Input
{
    public class GestureEventArgs : RoutedEventArgs
    {
    }
}

namespace System.Windows.Controls
{
    public class Page : FrameworkElement
    {
        internal Dictionary<string, UIElement> Names;

        protected void InitializeComponent()
        {
            Names = Application.LoadComponent(this);
        }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
    }

    public class NavigationFailedEventArgs : EventArgs
    {
    }
}

namespace System.Windows.Ink
{
    public class Stroke
    {
    }
}

namespace System.Windows.Media.Animation
{
    public class Storyboard
    {
    }
}
