// Stand-in for JoanZapata.XamarinIconify and its font modules: modules are registered in a list.
using JoanZapata.XamarinIconify.Fonts;

namespace JoanZapata.XamarinIconify
{
    public interface IIconFontDescriptor { }

    public static class Iconify
    {
        /// <summary>The icon font modules registered, in order.</summary>
        public static List<IIconFontDescriptor> Modules { get; } = new();

        public static IconifyInitializer With(IIconFontDescriptor iconFontDescriptor) => new IconifyInitializer().With(iconFontDescriptor);

        public class IconifyInitializer
        {
            public IconifyInitializer With(IIconFontDescriptor iconFontDescriptor)
            {
                if (!Modules.Contains(iconFontDescriptor)) Modules.Add(iconFontDescriptor);
                return this;
            }
        }
    }
}

namespace JoanZapata.XamarinIconify.Fonts
{
    public class FontAwesomeModule : IIconFontDescriptor { }
    public class MaterialModule : IIconFontDescriptor { }
}
