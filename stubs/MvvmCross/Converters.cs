// Stand-in for MvvmCross's value converters (MvvmCross.Converters, MvvmCross.UI, MvvmCross.Plugin.Visibility):
// converter bases, a registry by name and the filler that finds converters in assemblies.
using System.Globalization;
using System.Reflection;
using MvvmCross.Converters;
using MvvmCross.UI;

namespace MvvmCross.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public class MvxValueConverter : IMvxValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value;
        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value;
    }

    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => Convert(value == null ? default : (TFrom)value, targetType, parameter, culture);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => ConvertBack(value == null ? default : (TTo)value, targetType, parameter, culture);

        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public interface IMvxValueConverterRegistry
    {
        void AddOrOverwrite(string name, IMvxValueConverter converter);
        IMvxValueConverter Find(string name);
    }

    public class MvxValueConverterRegistry : IMvxValueConverterRegistry
    {
        private readonly Dictionary<string, IMvxValueConverter> _converters = new();

        public void AddOrOverwrite(string name, IMvxValueConverter converter) { lock (_converters) _converters[name] = converter; }

        public IMvxValueConverter Find(string name) { lock (_converters) return _converters.GetValueOrDefault(name); }
    }

    public static class MvxValueConverterRegistryFiller
    {
        /// <summary>Each public, non-abstract converter with a parameterless constructor, by class name less "Converter".</summary>
        public static void Fill(IMvxValueConverterRegistry registry, IEnumerable<Assembly> assemblies)
        {
            var types = assemblies.Distinct().SelectMany(a => a.GetExportedTypes()).Where(t => t.IsClass && !t.IsAbstract
                && !t.ContainsGenericParameters && typeof(IMvxValueConverter).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null);
            foreach (var type in types)
            {
                // MvvmCross also strips a leading "Mvx" and a trailing "ValueConverter"; this stub
                // strips only "Converter", so FooValueConverter is registered as "FooValue" here
                // but as "Foo" in MvvmCross.
                var name = type.Name.EndsWith("Converter", StringComparison.Ordinal) ? type.Name[..^"Converter".Length] : type.Name;
                registry.AddOrOverwrite(name, (IMvxValueConverter)Activator.CreateInstance(type));
            }
        }
    }
}

namespace MvvmCross.UI
{
    public enum MvxVisibility { Visible, Hidden, Collapsed }
}

namespace MvvmCross.Plugin.Visibility
{
    public abstract class MvxBaseVisibilityValueConverter<T> : MvxValueConverter<T, MvxVisibility>
    {
        protected override MvxVisibility Convert(T value, Type targetType, object parameter, CultureInfo culture)
            => Convert(value, parameter, culture);

        protected abstract MvxVisibility Convert(T value, object parameter, CultureInfo culture);
    }
}
