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
    public class AndroidHelper
    {
        /// <summary>
        /// API 29 and later use BlendModeColorFilter, and older versions use the PorterDuff
        /// overload. A null drawable is ignored.
        /// </summary>
        public static void SetColorFilter(Android.Graphics.Drawables.Drawable drawable, Android.Graphics.Color color)
        {
            if ((int)Build.VERSION.SdkInt >= 29)
            {
                drawable?.SetColorFilter(new BlendModeColorFilter(color, BlendMode.SrcAtop));
                drawable?.SetColorFilter(new BlendModeColorFilter(color, BlendMode.SrcAtop));
            }
            else
            {
                drawable?.SetColorFilter(color, PorterDuff.Mode.SrcAtop);
                drawable?.SetColorFilter(color, PorterDuff.Mode.SrcAtop);
            }
        }

        /// <summary>
        /// The adaptive banner size expects the width in density-independent units, not pixels.
        /// </summary>
        public static AdSize GetAdSize(Android.Content.Context context)
        {
            int adWidthPixels = context.Resources.DisplayMetrics.WidthPixels;
            float density = context.Resources.DisplayMetrics.Density;
            // The cast truncates, so the banner never comes out wider than the screen. For
            // example, 1080 px at density 2.75 gives 392.7, which becomes 392.
            int adWidth = (int)(adWidthPixels / density);
            return AdSize.GetCurrentOrientationAnchoredAdaptiveBannerAdSize(context, adWidth);
        }

        /// <summary>
        /// Maps each Font value to the font resource of the same name. A null font, or any value
        /// without a case, falls to Resource.Font.Special. A new Font value therefore needs its own
        /// case here, or it quietly renders in Special.
        /// </summary>
        public static void SetFont(TextView textView, Font? font, Android.Content.Context context)
        {
            int fontId;

            switch (font)
            {
                case Font.A:
                    fontId = Resource.Font.A;
                    break;
                case Font.B:
                    fontId = Resource.Font.B;
                    break;
                case Font.C:
                    fontId = Resource.Font.C;
                    break;
                case Font.D:
                    fontId = Resource.Font.D;
                    break;
                case Font.E:
                    fontId = Resource.Font.E;
                    break;
                case Font.F:
                    fontId = Resource.Font.F;
                    break;
                case Font.G:
                    fontId = Resource.Font.G;
                    break;
                case Font.H:
                    fontId = Resource.Font.H;
                    break;
                case Font.I:
                    fontId = Resource.Font.I;
                    break;
                case Font.J:
                    fontId = Resource.Font.J;
                    break;
                case Font.K:
                    fontId = Resource.Font.K;
                    break;
                case Font.L:
                    fontId = Resource.Font.L;
                    break;
                case Font.M:
                    fontId = Resource.Font.M;
                    break;
                case Font.N:
                    fontId = Resource.Font.N;
                    break;
                case Font.O:
                    fontId = Resource.Font.O;
                    break;
                case Font.P:
                    fontId = Resource.Font.P;
                    break;
                case Font.Q:
                    fontId = Resource.Font.Q;
                    break;
                case Font.R:
                    fontId = Resource.Font.R;
                    break;
                case Font.S:
                    fontId = Resource.Font.S;
                    break;
                case Font.T:
                    fontId = Resource.Font.T;
                    break;
                case Font.U:
                    fontId = Resource.Font.U;
                    break;
                case Font.V:
                    fontId = Resource.Font.V;
                    break;
                case Font.W:
                    fontId = Resource.Font.W;
                    break;
                case Font.X:
                    fontId = Resource.Font.X;
                    break;
                case Font.Y:
                    fontId = Resource.Font.Y;
                    break;
                case Font.Z:
                    fontId = Resource.Font.Z;
                    break;
                case Font.AA:
                    fontId = Resource.Font.AA;
                    break;
                case Font.AB:
                    fontId = Resource.Font.AB;
                    break;
                case Font.AC:
                    fontId = Resource.Font.AC;
                    break;
                case Font.AD:
                    fontId = Resource.Font.AD;
                    break;
                case Font.AE:
                    fontId = Resource.Font.AE;
                    break;
                case Font.AF:
                    fontId = Resource.Font.AF;
                    break;
                case Font.AG:
                    fontId = Resource.Font.AG;
                    break;
                case Font.AH:
                    fontId = Resource.Font.AH;
                    break;
                case Font.AI:
                    fontId = Resource.Font.AI;
                    break;
                case Font.AJ:
                    fontId = Resource.Font.AJ;
                    break;
                case Font.AK:
                    fontId = Resource.Font.AK;
                    break;
                case Font.AL:
                    fontId = Resource.Font.AL;
                    break;
                case Font.AM:
                    fontId = Resource.Font.AM;
                    break;
                case Font.AN:
                    fontId = Resource.Font.AN;
                    break;
                case Font.AO:
                    fontId = Resource.Font.AO;
                    break;
                default:
                    fontId = Resource.Font.Special;
                    break;
            }

            // GetFont loads the font synchronously on the calling thread before it is assigned.
            textView.Typeface = ResourcesCompat.GetFont(context, fontId);
        }
    }
}
