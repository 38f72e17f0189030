using MvvmCross;
using MvvmCross.ViewModels;
using DjNameGenerator.Service;

namespace DjNameGenerator.Core
{
    public class Constants
    {
        public const string PRIVACY_POLICY_URL = "https://www.app-maker.example/apps/dj-name-generator/privacy-policy.html";
        public const string CONTACT_MAIL = "contact@app-maker.example";

        /// <summary>
        /// Navigating with this bundle asks the presenter to clear the back stack; the key and
        /// value are read as strings.
        /// </summary>
        public static MvxBundle ClearBackStackBundle = new MvxBundle(new() { { "ClearBackStack", bool.TrueString } });

        /// <summary>
        /// These ad unit identifiers are compared nowhere here; they are only passed on to the
        /// platform ad code.
        /// </summary>
        public const string ADMOB_PUBLISHER_ID = "YOUR_ADMOB_PUBLISHER_ID";
        public const string ADMOB_INTERSTITIAL_ID = "YOUR_ADMOB_INTERSTITIAL_ID";
        public const string ADMOB_BANNER_ID = "YOUR_ADMOB_BANNER_ID";
        public const string ADMOB_OPEN_APP_ID = "YOUR_ADMOB_OPEN_APP_ID";
    }
}
