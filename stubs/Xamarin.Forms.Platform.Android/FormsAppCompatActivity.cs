// Stand-in for Xamarin.Forms.Platform.Android's FormsAppCompatActivity and Forms, written for this project.
using global::Android.Content;
using global::Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        // The application's MainPage becomes what the screen (ConsoleScreen) shows: the screen reads Application.Current.
        protected void LoadApplication(Application application)
        {
            Application.Current = application;
            application.SendStart();
        }
    }
}

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static Context Context { get; private set; }
        public static void Init(Context activity, Bundle bundle) => Context = activity;
    }
}
