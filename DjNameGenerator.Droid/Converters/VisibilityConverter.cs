/*
 * Maps a bool to an MvvmCross visibility. With no parameter, false collapses the view. With the
 * parameter "hidden", false hides the view but keeps its space.
 */
using MvvmCross.Plugin.Visibility;
using MvvmCross.UI;
using System.Globalization;

namespace DjNameGenerator.Droid.Converters;
public class VisibilityConverter : MvxBaseVisibilityValueConverter<bool>
{
    protected override MvxVisibility Convert(bool value, object parameter, CultureInfo culture)
    {
        if (parameter is null)
        {
            return value ? MvxVisibility.Visible : MvxVisibility.Collapsed;
        }

        var str = parameter.ToString();
        // The parameter text must match exactly, including case.
        if (str == "hidden")
        {
            return value ? MvxVisibility.Visible : MvxVisibility.Hidden;
        }

        return MvxVisibility.Collapsed;
    }
}
