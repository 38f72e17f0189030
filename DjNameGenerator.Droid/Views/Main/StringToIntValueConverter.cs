/*
 * Converts a drawable resource name into its resource id, using the current activity's resources
 * and package. A null, empty or unknown name yields 0.
 */
using System;
using Android.Content;
using MvvmCross.Converters;
using Microsoft.Maui.ApplicationModel;

namespace DjNameGenerator.Droid.Views.Main
{
    public class StringToIntValueConverter : MvxValueConverter<string, int>
    {
        protected override int Convert(string value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (string.IsNullOrEmpty(value)) return 0;

            Context context = Platform.CurrentActivity;
            return context.Resources.GetIdentifier(value, "drawable", context.PackageName);
        }
    }
}
