/*
 * Persists app preferences through the cross-platform settings plugin. Each property reads or
 * writes its own key on every access, with no cached copy. The font list and sort choice are
 * stored as JSON text, while the other values use the plugin's typed overloads.
 */
using DjNameGenerator.Model;
using Newtonsoft.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System;
using System.Collections.Generic;

namespace DjNameGenerator.Service
{
    public static class SettingsService
    {
        /// <summary>
        /// Storage keys; changing one leaves values saved under the old key unread.
        /// </summary>
        static readonly string IS_PRIVACY_CONFIRMED = "82cbfe965713";
        static readonly string FONTS = "3ecbfe55671x";
        static readonly string SORT_TYPE = "3asghtp5571x";
        static readonly string LAST_INTERSTITIAL_DISPLAY_DATE = "7efbb0a7670f";
        static readonly string NPA = "f0a73a2584d9";
        static readonly string IS_CONSENT_GRANTED = "f95176ada6xx";

        /// <summary>
        /// Resolved on every access instead of being held in a field.
        /// </summary>
        private static ISettings AppSettings => CrossSettings.Current;

        public static bool IsPrivacyConfirmed
        {
            get => AppSettings.GetValueOrDefault(IS_PRIVACY_CONFIRMED, false);
            set => AppSettings.AddOrUpdateValue(IS_PRIVACY_CONFIRMED, value);
        }

        public static List<FontModel> Fonts
        {
            // An unset key yields the JSON of an empty list, so this returns an empty list; each
            // read builds a new list, so edits persist only after assigning it back.
            get => JsonConvert.DeserializeObject<List<FontModel>>(AppSettings.GetValueOrDefault(FONTS, JsonConvert.SerializeObject(new List<FontModel>())));
            set => AppSettings.AddOrUpdateValue(FONTS, JsonConvert.SerializeObject(value));
        }

        public static SortType SelectedSortType
        {
            // Falls back to the text "3", which is parsed as JSON like a stored value.
            get => JsonConvert.DeserializeObject<SortType>(AppSettings.GetValueOrDefault(SORT_TYPE, "3"));
            set => AppSettings.AddOrUpdateValue(SORT_TYPE, JsonConvert.SerializeObject(value));
        }

        public static DateTime LastInterstitialDisplayDate
        {
            // DateTime.MinValue is returned when no date has been stored.
            get => AppSettings.GetValueOrDefault(LAST_INTERSTITIAL_DISPLAY_DATE, DateTime.MinValue);
            set => AppSettings.AddOrUpdateValue(LAST_INTERSTITIAL_DISPLAY_DATE, value);
        }

        public static string Npa
        {
            // Returns "1" when the key has never been set.
            get => AppSettings.GetValueOrDefault(NPA, "1");
            set => AppSettings.AddOrUpdateValue(NPA, value);
        }

        public static bool IsConsentGranted
        {
            get => AppSettings.GetValueOrDefault(IS_CONSENT_GRANTED, false);
            set => AppSettings.AddOrUpdateValue(IS_CONSENT_GRANTED, value);
        }
    }
}
