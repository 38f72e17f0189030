/*
 * Shows a toast built from a custom inflated layout, first cancelling the previous toast so that
 * only the latest message is on screen. The last toast shown is kept in a static field.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace DjNameGenerator.Droid.Common
{
    public class CustomToast
    {
        private static Toast currentToast;

        public static Toast CurrentToast { get => currentToast; }

        public static void Show(Context context, string message, ToastLength toastLength = ToastLength.Short)
        {
            if (currentToast != null)
            {
                currentToast.Cancel();
            }

            // The context is cast to Activity, so passing any other kind of Context throws
            // InvalidCastException.
            View toastView = ((Activity)context).LayoutInflater.Inflate(Resource.Layout.custom_toast, (ViewGroup)((Activity)context).FindViewById(Resource.Id.custom_toast_container));
            ((TextView)toastView.FindViewById(Resource.Id.text)).Text = message;
            var toast = new Toast(context)
            {
                Duration = toastLength,
                View = toastView
            };

            toast.Show();

            currentToast = toast;
        }
    }
}
