// Stand-in for Xamarin.Android.Support.Compat/Core (v4), written for this project: permissions are granted once requested.
using Android.App;
using Android.Content;

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static int CheckSelfPermission(Context context, string permission)
            => (int)(Context.IsGranted(permission) ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied);
    }
}

namespace Android.Support.V4.App
{
    public static class ActivityCompat
    {
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) => false;
        /// <summary>
        /// This grants at once, with no dialog and no OnRequestPermissionsResult callback, unlike
        /// Android.
        /// </summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
    }
}
