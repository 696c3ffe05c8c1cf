// Stand-in for Mono.Android's Android.App, written for this project: activity life cycle on the app's main thread.
using System;
using System.Threading;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity : Context
    {
        static SynchronizationContext _mainThread;

        public Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources();
        public Window Window { get; } = new Window();

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState) { }
        protected virtual void OnResume() { }
        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e) => false;
        public void RequestPermissions(string[] permissions, int requestCode) => Grant(permissions);
        public void FinishAffinity() => AffinityFinished?.Invoke();

        /// <summary>Stand-in only: raised when the app closes itself (FinishAffinity); whoever plays Android ends the program.</summary>
        public static event Action AffinityFinished;

        /// <summary>Stand-in only: Android starting the launcher activity. Call it on the app's main thread;
        /// later StartActivity calls from other threads run the life cycle on that thread.</summary>
        public static Activity Launch(Type activityType)
        {
            _mainThread = SynchronizationContext.Current;
            return Run(activityType);
        }

        internal static void Start(Type activityType)
        {
            var main = _mainThread;
            if (main != null && SynchronizationContext.Current != main) main.Post(_ => Run(activityType), null);
            else Run(activityType);
        }

        static Activity Run(Type activityType)
        {
            var activity = (Activity)System.Activator.CreateInstance(activityType);
            activity.OnCreate((Bundle)null);
            activity.OnResume();
            return activity;
        }
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }
}
