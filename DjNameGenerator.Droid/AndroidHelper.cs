/*
 * Static Android helpers for the UI. One tints a drawable with a color filter chosen by the
 * device's API level. One turns the screen width into an anchored adaptive banner ad size. One
 * maps a Font value to a bundled font resource and applies it to a TextView. The methods share no
 * state, and each takes its drawable, view or context from the caller, so they can be called in
 * any order.
 */
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.Gms.Ads;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using DjNameGenerator.Model;
using AndroidX.Core.Content;
using AndroidX.Core.Content.Resources;

namespace DjNameGenerator.Droid
{
    /// <summary>
    /// The class holds only static methods and no fields, so creating an instance adds nothing.
    /// </summary>
    public class AndroidHelper
    {
        /// <summary>
        /// API 29 and later use BlendModeColorFilter, and older versions use the PorterDuff
        /// overload. A null drawable is ignored.
        /// </summary>
        public static void SetColorFilter(Android.Graphics.Drawables.Drawable drawable, Android.Graphics.Color color)
        {
            // SdkInt is the API level of the device the app is running on, not the build target,
            // so one build takes whichever branch fits the phone.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
            {
                // BlendModeColorFilter and BlendMode exist only from API 29, so they appear only
                // inside this branch and older devices never reach them.
                drawable?.SetColorFilter(new BlendModeColorFilter(color, BlendMode.SrcAtop));
            }
            else
            {
                // Both branches use SrcAtop, so the result looks the same on every version: the
                // color covers only the drawable's non-transparent pixels and keeps their alpha.
                drawable?.SetColorFilter(color, PorterDuff.Mode.SrcAtop);
            }
        }

        /// <summary>
        /// The adaptive banner size expects the width in density-independent units, not pixels.
        /// </summary>
        public static AdSize GetAdSize(Android.Content.Context context)
        {
            // These metrics follow the current configuration, so in landscape this is the longer
            // side of the screen.
            int adWidthPixels = context.Resources.DisplayMetrics.WidthPixels;
            // Density is the number of pixels per density-independent unit, for example 2.75 on a
            // 440 dpi screen.
            float density = context.Resources.DisplayMetrics.Density;
            // The cast truncates, so the banner never comes out wider than the screen. For
            // example, 1080 px at density 2.75 gives 392.7, which becomes 392.
            int adWidth = (int)(adWidthPixels / density);
            // The ads SDK chooses the banner height for this width in the current orientation, so
            // a size taken before a rotation does not fit after it.
            return AdSize.GetCurrentOrientationAnchoredAdaptiveBannerAdSize(context, adWidth);
        }

        /// <summary>
        /// Maps each Font value to the font resource of the same name. A null font, or any value
        /// without a case, falls to Resource.Font.Special. A new Font value therefore needs its own
        /// case here, or it quietly renders in Special.
        /// </summary>
        public static void SetFont(TextView textView, Font? font, Android.Content.Context context)
        {
            // Every branch of the switch, including default, assigns fontId, so it is always set
            // before GetFont reads it.
            int fontId;

            // Switching on a nullable enum lets a null value match no case, so it reaches default
            // like any value without a case.
            switch (font)
            {
                // Each case pairs an enum member with the resource of exactly the same spelling,
                // for example Font.Nero selects Resource.Font.Nero.
                case Font.abnes:
                    fontId = Resource.Font.abnes;
                    break;
                case Font.AIRBORNE_GP:
                    fontId = Resource.Font.AIRBORNE_GP;
                    break;
                case Font.alexisv3:
                    fontId = Resource.Font.alexisv3;
                    break;
                case Font.ASTERA_v2:
                    fontId = Resource.Font.ASTERA_v2;
                    break;
                case Font.critical_mass_ldr:
                    fontId = Resource.Font.critical_mass_ldr;
                    break;
                case Font.Dark_Future_Italic:
                    fontId = Resource.Font.Dark_Future_Italic;
                    break;
                case Font.DIMITRI:
                    fontId = Resource.Font.DIMITRI;
                    break;
                case Font.elasis_rg:
                    fontId = Resource.Font.elasis_rg;
                    break;
                case Font.Enixe:
                    fontId = Resource.Font.Enixe;
                    break;
                case Font.Equalize:
                    fontId = Resource.Font.Equalize;
                    break;
                case Font.ethnocentric_rg:
                    fontId = Resource.Font.ethnocentric_rg;
                    break;
                case Font.Even_Stevens:
                    fontId = Resource.Font.Even_Stevens;
                    break;
                case Font.Expanse:
                    fontId = Resource.Font.Expanse;
                    break;
                case Font.Freedom_10eM:
                    fontId = Resource.Font.Freedom_10eM;
                    break;
                case Font.Granite_Bgvl:
                    fontId = Resource.Font.Granite_Bgvl;
                    break;
                case Font.Hard_Sports:
                    fontId = Resource.Font.Hard_Sports;
                    break;
                case Font.Inversionz:
                    fontId = Resource.Font.Inversionz;
                    break;
                case Font.KrunchBold_OKn6:
                    fontId = Resource.Font.KrunchBold_OKn6;
                    break;
                case Font.KrunchBoldItalic_Zzw3:
                    fontId = Resource.Font.KrunchBoldItalic_Zzw3;
                    break;
                case Font.Minbus_A352:
                    fontId = Resource.Font.Minbus_A352;
                    break;
                case Font.MoonhouseIy_E5M:
                    fontId = Resource.Font.MoonhouseIy_E5M;
                    break;
                case Font.Neon_Future:
                    fontId = Resource.Font.Neon_Future;
                    break;
                case Font.Nero:
                    fontId = Resource.Font.Nero;
                    break;
                case Font.NEW_DROP_ERA:
                    fontId = Resource.Font.NEW_DROP_ERA;
                    break;
                case Font.Oleto_DEMO:
                    fontId = Resource.Font.Oleto_DEMO;
                    break;
                case Font.Positive_System:
                    fontId = Resource.Font.Positive_System;
                    break;
                case Font.Potra:
                    fontId = Resource.Font.Potra;
                    break;
                case Font.RoadTest:
                    fontId = Resource.Font.RoadTest;
                    break;
                case Font.seadog2015:
                    fontId = Resource.Font.seadog2015;
                    break;
                case Font.SLANT:
                    fontId = Resource.Font.SLANT;
                    break;
                case Font.SoundWave_GOK7a:
                    fontId = Resource.Font.SoundWave_GOK7a;
                    break;
                case Font.SoundWaveItalic_z8931:
                    fontId = Resource.Font.SoundWaveItalic_z8931;
                    break;
                case Font.Stereofunk:
                    fontId = Resource.Font.Stereofunk;
                    break;
                case Font.stoNe:
                    fontId = Resource.Font.stoNe;
                    break;
                case Font.techno_hideo:
                    fontId = Resource.Font.techno_hideo;
                    break;
                case Font.telemarines1:
                    fontId = Resource.Font.telemarines1;
                    break;
                case Font.TESLA:
                    fontId = Resource.Font.TESLA;
                    break;
                case Font.TrenchThin_aZ1J:
                    fontId = Resource.Font.TrenchThin_aZ1J;
                    break;
                case Font.Vermin_Vibes:
                    fontId = Resource.Font.Vermin_Vibes;
                    break;
                case Font.VIPESI:
                    fontId = Resource.Font.VIPESI;
                    break;
                case Font.zeroprime:
                    fontId = Resource.Font.zeroprime;
                    break;
                // Resource.Font.Special has to exist as a bundled font, since null and every value
                // without a case resolve to it.
                default:
                    fontId = Resource.Font.Special;
                    break;
            }

            // GetFont loads the font synchronously on the calling thread before it is assigned.
            textView.Typeface = ResourcesCompat.GetFont(context, fontId);
        }
    }
}
