/*
 * Main Forms activity that hosts the shared App. On creation it stores the screen size in
 * density-independent units on App's static fields and keeps the screen on. It then asks, in a
 * single request, for whichever Bluetooth, location, vibration and storage permissions are
 * missing. After that it sets the AppCompat layouts, initialises Xamarin.Forms and the calendar
 * control, and loads App. Volume key releases are reported as handled, and two request codes are
 * internal so the file service can use them for its own permission requests.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.OS;
using Android.Views;
using Android;
using Xamarin.Forms;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Bluetooth;

using Android.Util;
namespace m2000bt.Droid
{
    [Activity(Label = "Zenvinix M2000BT", Icon = "@drawable/zenvinix_icon", Theme = "@style/MainTheme", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {

        /// <summary>
        /// Returning true marks volume key releases as handled, so the base activity does not
        /// process them; all other keys go to the base class.
        /// </summary>
        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.VolumeDown)
            {
                return true;
            }
            else if (keyCode == Keycode.VolumeUp)
            {

                return true;
            }
            else
            {
                return base.OnKeyUp(keyCode, e);
            }
        }

        const int MY_PERMISSIONS_REQUEST_BluetoothAdmin = 90;
        const int MY_PERMISSIONS_REQUEST_Bluetooth = 91;
        /// <summary>
        /// Internal so InterfaceFichierManipulation_Android can reuse it; 92 is also the code for
        /// the combined request in OnCreate.
        /// </summary>
        internal const int MY_PERMISSIONS_REQUEST_AccessCoarseLocation = 92;
        internal const int MY_PERMISSIONS_REQUEST_READEXTERNAL = 100;
        const int MY_PERMISSIONS_REQUEST_WRITEEXTERNAL = 101;
        const int MY_PERMISSIONS_REQUEST_VIBRATE = 101;
        protected override void OnCreate(Bundle bundle)
        {

            // Converts pixels to dp by dividing by density, e.g. 1080 px at density 2.625 gives
            // 411, and 80 percent of that is 328.8. These values are set before LoadApplication so
            // App can read them.
            App.ScreenHeight = (int)(Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density);
            App.ScreenWidth = (int)(Resources.DisplayMetrics.WidthPixels / Resources.DisplayMetrics.Density);
            App.ScreenWidth80percent = App.ScreenWidth*0.8;

            // Keeps the display on while this window is visible.
            Window.SetFlags(WindowManagerFlags.KeepScreenOn, WindowManagerFlags.KeepScreenOn);


            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                // One request for all of them: Android drops a request made while another one is pending
                var permissionsDemandees = new System.Collections.Generic.List<string>();

                // Each block below adds a permission to the list only if it is not granted and
                // Android does not suggest showing a rationale; when a rationale is suggested, the
                // empty branch asks for nothing and the permission stays ungranted.
                if (ContextCompat.CheckSelfPermission(this,
                    Manifest.Permission.Bluetooth) != (int)Android.Content.PM.Permission.Granted)
                {
                    // Should we show an explanation?
                    if (ActivityCompat.ShouldShowRequestPermissionRationale(this,
                          Manifest.Permission.Bluetooth))
                    {
                    }
                    else
                    {

                        // No explanation needed; request the permission
                        permissionsDemandees.Add(Manifest.Permission.Bluetooth);
                    }
                }
                else
                {
                    // Permission has already been granted
                }
                ContextCompat.CheckSelfPermission(this,
                    Manifest.Permission.Bluetooth);


                if (ContextCompat.CheckSelfPermission(this,
                    Manifest.Permission.BluetoothAdmin) != (int)Android.Content.PM.Permission.Granted)
                {
                    // Should we show an explanation?
                    if (ActivityCompat.ShouldShowRequestPermissionRationale(this,
                          Manifest.Permission.BluetoothAdmin))
                    {
                    }
                    else
                    {

                        // No explanation needed; request the permission
                        permissionsDemandees.Add(Manifest.Permission.BluetoothAdmin);
                    }
                }
                else
                {
                    // Permission has already been granted
                }
                ContextCompat.CheckSelfPermission(this,
                    Manifest.Permission.BluetoothAdmin);



                if (ContextCompat.CheckSelfPermission(this,
                    Manifest.Permission.AccessCoarseLocation) != (int)Android.Content.PM.Permission.Granted)
                {
                    // Should we show an explanation?
                    if (ActivityCompat.ShouldShowRequestPermissionRationale(this,
                          Manifest.Permission.AccessCoarseLocation))
                    {
                    }
                    else
                    {

                        // No explanation needed; request the permission
                        permissionsDemandees.Add(Manifest.Permission.AccessCoarseLocation);
                    }
                }
                else
                {
                    // Permission has already been granted
                }
                ContextCompat.CheckSelfPermission(this,
                    Manifest.Permission.AccessCoarseLocation);



                // Bluetooth, BluetoothAdmin and Vibrate are install-time permissions on Android,
                // so their checks normally pass and they are rarely added to the list.
                if (ContextCompat.CheckSelfPermission(this,
                        Manifest.Permission.Vibrate) != (int)Android.Content.PM.Permission.Granted)
                {
                    // Should we show an explanation?
                    if (ActivityCompat.ShouldShowRequestPermissionRationale(this,
                            Manifest.Permission.Vibrate))
                    {
                    }
                    else
                    {

                        // No explanation needed; request the permission
                        permissionsDemandees.Add(Manifest.Permission.Vibrate);
                    }
                }
                else
                {
                    // Permission has already been granted
                }
                ContextCompat.CheckSelfPermission(this,
                    Manifest.Permission.Vibrate);


                // Storage access backs the files that InterfaceFichierManipulation_Android reads
                // and writes under external storage, including the serial-number file.
                if (ContextCompat.CheckSelfPermission(this,
                        Manifest.Permission.ReadExternalStorage) != (int)Android.Content.PM.Permission.Granted)
                {
                    // Should we show an explanation?
                    if (ActivityCompat.ShouldShowRequestPermissionRationale(this,
                            Manifest.Permission.ReadExternalStorage))
                    {
                    }
                    else
                    {

                        // No explanation needed; request the permission
                        permissionsDemandees.Add(Manifest.Permission.ReadExternalStorage);
                    }
                }
                else
                {
                    // Permission has already been granted
                }
                ContextCompat.CheckSelfPermission(this,
                    Manifest.Permission.ReadExternalStorage);





                if (ContextCompat.CheckSelfPermission(this,
                        Manifest.Permission.WriteExternalStorage) != (int)Android.Content.PM.Permission.Granted)
                {
                    // Should we show an explanation?
                    if (ActivityCompat.ShouldShowRequestPermissionRationale(this,
                            Manifest.Permission.WriteExternalStorage))
                    {
                    }
                    else
                    {

                        // No explanation needed; request the permission
                        permissionsDemandees.Add(Manifest.Permission.WriteExternalStorage);
                    }
                }
                else
                {
                    // Permission has already been granted
                }
                ContextCompat.CheckSelfPermission(this,
                    Manifest.Permission.WriteExternalStorage);

                // Asks only when at least one permission is missing; all of them share request
                // code 92.
                if (permissionsDemandees.Count > 0)
                {
                    ActivityCompat.RequestPermissions(this, permissionsDemandees.ToArray(),
                            MY_PERMISSIONS_REQUEST_AccessCoarseLocation);
                }



            }








                // These layout resources must be set before base.OnCreate, which is when
                // FormsAppCompatActivity reads them.
                TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);

            // Forms must be initialised before the calendar control and before LoadApplication
            // builds App.
            global::Xamarin.Forms.Forms.Init(this, bundle);





            XamForms.Controls.Droid.Calendar.Init();

            LoadApplication(new App());
        }
    }
}
