// Stand-in for Xamarin.Google.UserMessagingPlatform (spelled as the app spells its namespace): the
// consent status starts Required; the info update succeeds (fails offline), the form loads, and
// Show dismisses it at once without error, leaving the status Obtained for the process.
using Android.App;
using Android.Content;
using Log = Android.Util.Log;

namespace Xamarin.Google.UserMesssagingPlatform
{
    public static class ConsentInformationConsentStatus
    {
        public const int Unknown = 0;
        public const int NotRequired = 1;
        public const int Required = 2;
        public const int Obtained = 3;
    }

    public class FormError : Java.Lang.Object
    {
        public FormError(int errorCode, string message)
        {
            ErrorCode = errorCode;
            Message = message;
        }

        public int ErrorCode { get; }
        public string Message { get; }
    }

    public class ConsentRequestParameters : Java.Lang.Object
    {
        public bool TagForUnderAgeOfConsent { get; private init; }

        public class Builder : Java.Lang.Object
        {
            bool underAge;

            public Builder SetTagForUnderAgeOfConsent(bool tagForUnderAgeOfConsent)
            {
                underAge = tagForUnderAgeOfConsent;
                return this;
            }

            public ConsentRequestParameters Build() => new() { TagForUnderAgeOfConsent = underAge };
        }
    }

    public interface IConsentInformationOnConsentInfoUpdateSuccessListener { void OnConsentInfoUpdateSuccess(); }
    public interface IConsentInformationOnConsentInfoUpdateFailureListener { void OnConsentInfoUpdateFailure(FormError error); }
    public interface IOnConsentFormLoadSuccessListener { void OnConsentFormLoadSuccess(IConsentForm form); }
    public interface IOnConsentFormLoadFailureListener { void OnConsentFormLoadFailure(FormError error); }
    public interface IConsentFormOnConsentFormDismissedListener { void OnConsentFormDismissed(FormError error); }

    public interface IConsentInformation
    {
        int ConsentStatus { get; }
        void RequestConsentInfoUpdate(Activity activity, ConsentRequestParameters parameters,
            IConsentInformationOnConsentInfoUpdateSuccessListener onSuccess,
            IConsentInformationOnConsentInfoUpdateFailureListener onFailure);
    }

    public interface IConsentForm
    {
        void Show(Activity activity, IConsentFormOnConsentFormDismissedListener onDismissed);
    }

    public static class UserMessagingPlatform
    {
        /// <summary>The consent status of this process.</summary>
        public static int ConsentStatus { get; set; } = ConsentInformationConsentStatus.Required;

        public static IConsentInformation GetConsentInformation(Context context) => new ConsentInformation();

        public static void LoadConsentForm(Context context, IOnConsentFormLoadSuccessListener onSuccess, IOnConsentFormLoadFailureListener onFailure)
        {
            Log.Info("UMP", "loading the consent form");
            AndroidHost.Post(() =>
            {
                if (AndroidHost.NetworkOn) onSuccess.OnConsentFormLoadSuccess(new ConsentForm());
                else onFailure.OnConsentFormLoadFailure(Offline());
            });
        }

        static FormError Offline()
        {
            Log.Warn("UMP", "network unavailable");
            return new FormError(2, "Error making request: network unavailable");
        }

        class ConsentInformation : Java.Lang.Object, IConsentInformation
        {
            public int ConsentStatus => UserMessagingPlatform.ConsentStatus;

            /// <summary>
            /// The parameters are ignored and the update never changes the status, unlike the UMP
            /// SDK, where the update sets the status from the server's answer.
            /// </summary>
            public void RequestConsentInfoUpdate(Activity activity, ConsentRequestParameters parameters,
                IConsentInformationOnConsentInfoUpdateSuccessListener onSuccess,
                IConsentInformationOnConsentInfoUpdateFailureListener onFailure)
            {
                Log.Info("UMP", "consent info update requested");
                AndroidHost.Post(() =>
                {
                    if (AndroidHost.NetworkOn) onSuccess.OnConsentInfoUpdateSuccess();
                    else onFailure.OnConsentInfoUpdateFailure(Offline());
                });
            }
        }

        class ConsentForm : Java.Lang.Object, IConsentForm
        {
            public void Show(Activity activity, IConsentFormOnConsentFormDismissedListener onDismissed)
            {
                Log.Info("UMP", "consent form shown");
                AndroidHost.Post(() =>
                {
                    AndroidHost.Events.Add("consent form shown");
                    UserMessagingPlatform.ConsentStatus = ConsentInformationConsentStatus.Obtained;
                    onDismissed.OnConsentFormDismissed(null);
                });
            }
        }
    }
}
