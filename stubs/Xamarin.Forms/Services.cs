// Stand-in for Xamarin.Forms written for this project: Command, MessagingCenter, DependencyService, Device.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public class Command : ICommand
    {
        readonly Action<object> _execute;

        public Command(Action<object> execute) { _execute = execute ?? throw new ArgumentNullException(nameof(execute)); }
        public Command(Action execute) : this(o => execute()) { if (execute == null) throw new ArgumentNullException(nameof(execute)); }

        public event EventHandler CanExecuteChanged { add { } remove { } }   // never raised: nothing here changes what can execute
        public bool CanExecute(object parameter) => true;
        public void Execute(object parameter) => _execute(parameter);
    }

    /// <summary>
    /// Synchronous delivery keyed on (message, typeof(TSender), typeof(TArgs)) exactly, no de-duplication, key-exact
    /// Unsubscribe. Subscribers are held strongly (the real one holds them weakly, which only matters once the
    /// garbage collector has run): a subscriber that never unsubscribes keeps receiving, deterministically.
    /// </summary>
    public static class MessagingCenter
    {
        sealed class Subscription
        {
            public object Subscriber;
            public Action<object, object> Callback;
        }

        static readonly Dictionary<(string, Type, Type), List<Subscription>> Subscriptions = new Dictionary<(string, Type, Type), List<Subscription>>();

        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class
            => Deliver(message, typeof(TSender), typeof(TArgs), sender, args);

        public static void Send<TSender>(TSender sender, string message) where TSender : class
            => Deliver(message, typeof(TSender), null, sender, null);

        /// <summary>
        /// source is ignored, so the callback receives every sender of the type; Xamarin.Forms
        /// delivers only messages from source when it is not null.
        /// </summary>
        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class
            => Add(message, typeof(TSender), typeof(TArgs), subscriber, (s, a) => callback((TSender)s, (TArgs)a));

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback) where TSender : class
            => Add(message, typeof(TSender), null, subscriber, (s, a) => callback((TSender)s));

        public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class
            => Remove(message, typeof(TSender), typeof(TArgs), subscriber);

        public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class
            => Remove(message, typeof(TSender), null, subscriber);

        static void Add(string message, Type sender, Type args, object subscriber, Action<object, object> callback)
        {
            if (subscriber == null) throw new ArgumentNullException(nameof(subscriber));
            if (message == null) throw new ArgumentNullException(nameof(message));
            lock (Subscriptions)
            {
                if (!Subscriptions.TryGetValue((message, sender, args), out var list)) Subscriptions[(message, sender, args)] = list = new List<Subscription>();
                list.Add(new Subscription { Subscriber = subscriber, Callback = callback });
            }
        }

        static void Remove(string message, Type sender, Type args, object subscriber)
        {
            lock (Subscriptions)
                if (Subscriptions.TryGetValue((message, sender, args), out var list)) list.RemoveAll(s => s.Subscriber == subscriber);
        }

        static void Deliver(string message, Type senderType, Type argsType, object sender, object args)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            List<Subscription> list, copy;
            lock (Subscriptions)
            {
                if (!Subscriptions.TryGetValue((message, senderType, argsType), out list)) return;
                copy = list.ToList();
            }
            foreach (var s in copy)
            {
                bool still;
                lock (Subscriptions) still = list.Contains(s);
                if (still) s.Callback(sender, args);
            }
        }
    }

    public enum DependencyFetchTarget { GlobalInstance }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementorType) { Implementor = implementorType; }
        internal Type Implementor { get; }
    }

    /// <summary>Implementations come from [assembly: Dependency] in the loaded assemblies.</summary>
    public static class DependencyService
    {
        static readonly List<Type> Types = new List<Type>();
        static readonly HashSet<Assembly> Scanned = new HashSet<Assembly>();
        static readonly Dictionary<Type, object> Globals = new Dictionary<Type, object>();

        public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
        {
            lock (Types)
            {
                foreach (var a in AppDomain.CurrentDomain.GetAssemblies().Where(Scanned.Add))
                {
                    try { Types.AddRange(a.GetCustomAttributes<DependencyAttribute>().Select(d => d.Implementor)); }
                    catch (Exception) { /* an assembly that cannot be read has no dependencies for us */ }
                }
                var impl = Types.FirstOrDefault(t => typeof(T).IsAssignableFrom(t));
                if (impl == null) return null;
                if (!Globals.TryGetValue(impl, out var instance)) Globals[impl] = instance = Activator.CreateInstance(impl);
                return (T)instance;
            }
        }

        /// <summary>The app registers only an interface, which resolves to nothing by itself: nothing to keep.</summary>
        public static void Register<T>() where T : class { }
    }

    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";
        /// <summary>
        /// The value is fixed to Android in this stub; Xamarin.Forms reports the platform the app
        /// is running on.
        /// </summary>
        public static string RuntimePlatform => Android;

        public static void BeginInvokeOnMainThread(Action action) => UiLoop.Post(action);

        /// <summary>Runs callback on the main thread every interval while it returns true.</summary>
        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            int ms = Math.Max(1, (int)interval.TotalMilliseconds);
            void Tick() { if (callback()) UiLoop.After(ms, Tick); }
            UiLoop.After(ms, Tick);
        }

        /// <summary>
        /// Nothing is opened in this stub; the URI is only passed to DeviceActions.Report, whereas
        /// Xamarin.Forms hands it to the platform to open.
        /// </summary>
        public static void OpenUri(Uri uri) => DeviceActions.Report("opens " + uri);
    }
}
