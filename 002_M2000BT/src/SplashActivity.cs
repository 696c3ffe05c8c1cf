/*
 * Launcher activity shown with the splash theme. Each time it resumes, it starts a background task
 * that waits 500 ms and then opens MainActivity; NoHistory keeps it off the back stack.
 */
using System;
using System.Threading.Tasks;

using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Util;
using Android.Runtime;
using Xamarin.Essentials;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;


namespace m2000bt.Droid
{
    [Activity(Theme = "@style/MyTheme.Splash", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : FormsAppCompatActivity
    {

        static readonly string TAG = "X:" + typeof(SplashActivity).Name;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Runs on a thread-pool thread, so OnResume returns at once and the splash stays on
            // screen during the wait.
            Task startupWork = new Task(() => { SimulateStartup(); });
            startupWork.Start();
        }

        // Simulates background work that happens behind the splash screen
        async void SimulateStartup()
        {
            await Task.Delay(500); // Simulate a bit of startup work.
            StartActivity(new Intent(Android.App.Application.Context, typeof(MainActivity)));
        }
    }
}
