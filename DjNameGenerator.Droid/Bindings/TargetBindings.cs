/*
 * Three one-way MvvmCross target bindings push a view-model value onto an Android view. An int
 * resource id becomes a LinearLayout background, a nullable Font is applied to a TextView through
 * AndroidHelper.SetFont, and a Color tints an ImageView. Each reports OneWay as its default mode,
 * so values flow only from source to view.
 */
using DjNameGenerator.Service;

namespace DjNameGenerator.Droid.Bindings
{
    public class BackgroundMvxTargetBinding : MvvmCross.Binding.Bindings.Target.MvxTargetBinding<Android.Widget.LinearLayout, int>
    {
        public BackgroundMvxTargetBinding(Android.Widget.LinearLayout target) : base(target)
        {
        }
        public override MvvmCross.Binding.MvxBindingMode DefaultMode
        {
            get
            {
                return MvvmCross.Binding.MvxBindingMode.OneWay;
            }
        }

        /// <summary>
        /// The int is treated as a resource id, and 0 clears the background, as Android's
        /// SetBackgroundResource does.
        /// </summary>
        protected override void SetValue(int value)
        {
            this.Target.SetBackgroundResource(value);
        }
    }

    public class FontMvxTargetBinding : MvvmCross.Binding.Bindings.Target.MvxTargetBinding<Android.Widget.TextView, DjNameGenerator.Model.Font?>
    {
        public FontMvxTargetBinding(Android.Widget.TextView target) : base(target)
        {
        }
        public override MvvmCross.Binding.MvxBindingMode DefaultMode
        {
            get
            {
                return MvvmCross.Binding.MvxBindingMode.OneWay;
            }
        }

        /// <summary>
        /// Null is passed on to SetFont unchanged. The activity comes from MAUI's
        /// Platform.CurrentActivity, not from the target view.
        /// </summary>
        protected override void SetValue(DjNameGenerator.Model.Font? font)
        {
            AndroidHelper.SetFont(this.Target, font, Microsoft.Maui.ApplicationModel.Platform.CurrentActivity);
        }
    }

    public class TintColorMvxTargetBinding : MvvmCross.Binding.Bindings.Target.MvxTargetBinding<Android.Widget.ImageView, Android.Graphics.Color>
    {
        public TintColorMvxTargetBinding(Android.Widget.ImageView target) : base(target)
        {
        }

        public override MvvmCross.Binding.MvxBindingMode DefaultMode
        {
            get
            {
                return MvvmCross.Binding.MvxBindingMode.OneWay;
            }
        }

        /// <summary>
        /// Applies the colour as a filter over the image, replacing any earlier filter.
        /// </summary>
        protected override void SetValue(Android.Graphics.Color value)
        {
            this.Target.SetColorFilter(value);
        }
    }
}
