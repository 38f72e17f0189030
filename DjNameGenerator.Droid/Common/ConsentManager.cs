/*
 * Runs the User Messaging Platform consent flow for one activity and turns its outcome into the
 * stored ad personalisation setting. RequestConsentInfoUpdate starts the flow unless
 * SettingsService already marks consent as handled. A successful update loads the form when the
 * status is Required or Obtained, and a loaded form is shown with this instance as its dismissal
 * listener. A dismissal without error writes Npa and marks consent handled. Failures are only
 * logged, which leaves IsConsentGranted false, so the next request repeats the flow.
 */
using Android.Gms.Ads;
using Android.OS;
using DjNameGenerator.Service;
using Microsoft.Extensions.Logging;
using MvvmCross;
using System;
using Xamarin.Google.UserMesssagingPlatform;
using static Xamarin.Google.UserMesssagingPlatform.UserMessagingPlatform;

namespace DjNameGenerator.Droid.Common
{
    public class ConsentManager : Java.Lang.Object, IConsentInformationOnConsentInfoUpdateSuccessListener, IConsentInformationOnConsentInfoUpdateFailureListener, IOnConsentFormLoadSuccessListener, IOnConsentFormLoadFailureListener, IConsentFormOnConsentFormDismissedListener
    {
        private const string TAG = "ConsentManager";
        private readonly ILogger _logger;

        readonly Android.App.Activity _context;

        public ConsentManager(Android.App.Activity context)
        {
            var loggerFactory = Mvx.IoCProvider.Resolve<ILoggerFactory>();
            _logger = loggerFactory.CreateLogger(this.GetType().Name);

            _context = context;
        }

        public void RequestConsentInfoUpdate()
        {
            _logger.LogTrace("ConsentManager.RequestConsentInfoUpdate");

            if (SettingsService.IsConsentGranted)
                return;

            // The request declares that the user is not under the age of consent.
            var consentRequestParameters = new ConsentRequestParameters.Builder()
                .SetTagForUnderAgeOfConsent(false)
                .Build();

            UserMessagingPlatform.GetConsentInformation(_context)
                .RequestConsentInfoUpdate(_context, consentRequestParameters, this, this);
        }

        public void OnConsentFormLoadSuccess(IConsentForm form)
        {
            _logger.LogInformation("ConsentManager.OnConsentFormLoadSuccess");

            form.Show(_context, this);
        }

        public void OnConsentInfoUpdateSuccess()
        {
            _logger.LogInformation("ConsentManager.OnConsentInfoUpdateSuccess");

            // A status of Obtained also loads and shows the form again. NotRequired or Unknown end
            // the flow here, with IsConsentGranted still false.
            if (GetConsentInformation(_context).ConsentStatus is ConsentInformationConsentStatus.Required or ConsentInformationConsentStatus.Obtained)
                UserMessagingPlatform.LoadConsentForm(_context, this, this);
        }

        public void OnConsentInfoUpdateFailure(FormError error)
        {
            // The form error's message is wrapped in an exception only so it reaches the logger as
            // one; nothing is thrown.
            var ex = new Exception(string.Concat("ConsentManager.OnConsentInfoUpdateFailure: ", error.Message));

            _logger.LogError(ex, "");
        }

        public void OnConsentFormLoadFailure(FormError error)
        {
            var ex = new Exception(string.Concat("ConsentManager.OnConsentFormLoadFailure: ", error.Message));

            _logger.LogError(ex, "");
        }

        public void OnConsentFormDismissed(FormError error)
        {
            // A dismissal with an error leaves Npa and IsConsentGranted untouched.
            if (error != null)
            {
                var ex = new Exception(string.Concat("ConsentManager.OnConsentFormDismissed: ", error.Message));

                _logger.LogError(ex, "");

                return;
            }

            // Obtained after dismissal is taken as consent for personalised ads; any other status,
            // including a Required that the form left unanswered, gives non-personalised.
            if (GetConsentInformation(_context).ConsentStatus is ConsentInformationConsentStatus.Obtained)
                SettingsService.Npa = "0";
            else
                SettingsService.Npa = "1";

            // This is set whichever Npa value was chosen, so it records that the form was
            // completed rather than that consent was given.
            SettingsService.IsConsentGranted = true;
        }
    }
}
