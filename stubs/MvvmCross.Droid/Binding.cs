// Stand-in for MvvmCross's Android binding engine: reads each view's MvxBind attribute, follows the
// source path on the data context, converts through named value converters and sets the target;
// two-way targets write back. Also MvxRecyclerView and MvxAppCompatRadioGroup with item templates.
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Input;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.Plugin.Color.Platforms.Android;
using MvvmCross.Plugin.Visibility.Platforms.Android;
using MvvmCross.UI;

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    public static class MvxBinder
    {
        /// <summary>
        /// Binds every view of the tree that has an MvxBind attribute to the data context; the items
        /// of a list are bound to their own item.
        /// </summary>
        public static void Bind(View view, object dataContext)
        {
            if (view.LayoutAttributes.TryGetValue("MvxBind", out var spec))
                foreach (var description in spec.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                    BindOne(view, description, dataContext);
            if (view is IMvxItemsView) return;
            foreach (var child in view.Children.ToList()) Bind(child, dataContext);
        }

        /// <summary>"Target Path[, Converter=Name][, ConverterParameter=Value]".</summary>
        static void BindOne(View view, string description, object dataContext)
        {
            var space = description.IndexOf(' ');
            var targetName = description[..space];
            var parts = description[(space + 1)..].Split(',', StringSplitOptions.TrimEntries);
            var options = parts.Skip(1).Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);
            var converter = options.TryGetValue("Converter", out var converterName)
                ? Mvx.IoCProvider.Resolve<IMvxValueConverterRegistry>().Find(converterName) ?? throw new InvalidOperationException("No value converter " + converterName)
                : null;
            options.TryGetValue("ConverterParameter", out var parameter);
            // A missing target throws here, whereas MvvmCross logs a warning and skips that
            // binding.
            var target = CreateTarget(view, targetName) ?? throw new InvalidOperationException($"No binding target {targetName} on {view.GetType().Name}");
            // Only dot-separated property names are followed; MvvmCross paths can also hold
            // indexers.
            var path = parts[0].Split('.');

            void Update()
            {
                var value = Evaluate(dataContext, path, Update);
                target.SetValue(converter == null ? value : converter.Convert(value, target.TargetValueType, parameter, CultureInfo.CurrentUICulture));
            }

            Update();
            if (target.DefaultMode is MvxBindingMode.TwoWay or MvxBindingMode.OneWayToSource)
            {
                target.SubscribeToEvents();
                target.ValueChanged += (_, value) =>
                {
                    var owner = Evaluate(dataContext, path[..^1], null);
                    var property = owner?.GetType().GetProperty(path[^1]);
                    if (converter != null) value = converter.ConvertBack(value, property?.PropertyType, parameter, CultureInfo.CurrentUICulture);
                    if (property?.CanWrite == true && !Equals(property.GetValue(owner), value)) property.SetValue(owner, value);
                };
            }
        }

        /// <summary>Follows the path, listening on each object on the way for a change of the next step.</summary>
        static object Evaluate(object source, string[] path, Action changed)
        {
            foreach (var step in path)
            {
                if (source == null) return null;
                if (changed != null && source is INotifyPropertyChanged notifying)
                {
                    PropertyChangedEventHandler handler = null;
                    handler = (_, e) =>
                    {
                        if (e.PropertyName != step && !string.IsNullOrEmpty(e.PropertyName)) return;
                        notifying.PropertyChanged -= handler;
                        changed();
                    };
                    notifying.PropertyChanged += handler;
                }
                source = source.GetType().GetProperty(step)?.GetValue(source);
            }
            return source;
        }

        static IMvxTargetBinding CreateTarget(View view, string name)
        {
            if (Mvx.IoCProvider.Resolve<IMvxTargetBindingFactoryRegistry>().TryCreateBinding(view, name, out var custom)) return custom;
            switch (name, view)
            {
                case ("Text", EditText edit):
                    var text = new Target<string>(v => edit.Text = v, MvxBindingMode.TwoWay);
                    edit.AfterTextChanged += (_, _) => text.Fire(edit.Text);
                    return text;
                case ("Text", TextView textView):
                    return new Target<object>(v => textView.Text = v?.ToString());
                case ("Checked", CompoundButton button):
                    var check = new Target<bool>(v => button.Checked = v, MvxBindingMode.TwoWay);
                    button.CheckedChange += (_, e) => check.Fire(e.IsChecked);
                    return check;
                // The view's Enabled state does not follow CanExecute here, unlike MvvmCross,
                // which enables or disables the view as the command's CanExecute changes.
                case ("Click", _):
                    ICommand command = null;
                    view.Click += (_, _) => { if (command?.CanExecute(null) == true) command.Execute(null); };
                    return new Target<ICommand>(v => command = v);
                case ("Visibility", _):
                    return new Target<object>(v => view.Visibility = v switch
                    {
                        MvxVisibility visibility => Mvx.IoCProvider.Resolve<IMvxNativeVisibility>().ToNative(visibility),
                        bool visible => visible ? ViewStates.Visible : ViewStates.Gone,
                        _ => (ViewStates)v
                    });
                case ("ItemsSource", IMvxItemsView items):
                    return new Target<IEnumerable>(v => items.ItemsSource = v);
                case ("ItemClick", MvvmCross.DroidX.RecyclerView.MvxRecyclerView list):
                    return new Target<ICommand>(v => list.ItemClick = v);
                case ("SelectedItem", MvvmCross.Platforms.Android.Binding.Views.MvxAppCompatRadioGroup group):
                    var selected = new Target<object>(v => group.SelectedItem = v, MvxBindingMode.TwoWay);
                    group.SelectedItemChanged += (_, _) => selected.Fire(group.SelectedItem);
                    return selected;
                case ("DrawableId", ImageView image):
                    return new Target<int>(image.SetImageResource);
                case ("TextColor", TextView colored):
                    return new Target<System.Drawing.Color>(v => colored.SetTextColor(Mvx.IoCProvider.Resolve<IMvxNativeColor>().ToNative(v)));
            }
            return null;
        }

        class Target<T> : MvxTargetBinding<object, T>
        {
            readonly Action<T> set;
            readonly MvxBindingMode mode;

            public Target(Action<T> set, MvxBindingMode mode = MvxBindingMode.OneWay) : base(set)
            {
                this.set = set;
                this.mode = mode;
            }

            public override MvxBindingMode DefaultMode => mode;
            protected override void SetValue(T value) => set(value);
            public void Fire(T value) => FireValueChanged(value);
        }
    }

    /// <summary>A view that shows one item template per item of its source.</summary>
    public interface IMvxItemsView
    {
        IEnumerable ItemsSource { get; set; }
    }

    /// <summary>Keeps a view group's children in step with an items source, one bound template per item.</summary>
    class MvxItemsSource
    {
        readonly ViewGroup group;
        readonly Action<View, object> added;
        IEnumerable source;

        public MvxItemsSource(ViewGroup group, Action<View, object> added)
        {
            this.group = group;
            this.added = added;
        }

        public IEnumerable Source
        {
            get => source;
            set
            {
                if (source is INotifyCollectionChanged old) old.CollectionChanged -= Changed;
                source = value;
                if (source is INotifyCollectionChanged current) current.CollectionChanged += Changed;
                Rebuild();
            }
        }

        void Changed(object sender, NotifyCollectionChangedEventArgs e) => Rebuild();

        /// <summary>
        /// Any change removes and re-inflates every item view, unlike the MvvmCross adapter, which
        /// updates only the items the change names.
        /// </summary>
        void Rebuild()
        {
            group.RemoveAllViews();
            var template = AndroidHost.Reference(group.LayoutAttributes.GetValueOrDefault("MvxItemTemplate"));
            foreach (var item in source ?? Array.Empty<object>())
            {
                var view = new LayoutInflater(group.Context).Inflate(template, null);
                MvxBinder.Bind(view, item);
                view.Tag = item;
                group.AddView(view);
                added(view, item);
            }
        }
    }
}

namespace MvvmCross.DroidX.RecyclerView
{
    using MvvmCross.Platforms.Android.Binding.BindingContext;

    public class MvxRecyclerView : AndroidX.RecyclerView.Widget.RecyclerView, IMvxItemsView
    {
        readonly MvxItemsSource items;

        public MvxRecyclerView(Context context) : base(context) =>
            items = new MvxItemsSource(this, (view, item) => view.Click += (_, _) =>
            {
                if (ItemClick?.CanExecute(item) == true) ItemClick.Execute(item);
            });

        public IEnumerable ItemsSource { get => items.Source; set => items.Source = value; }
        public ICommand ItemClick { get; set; }
    }
}

namespace MvvmCross.Platforms.Android.Binding.Views
{
    using MvvmCross.Platforms.Android.Binding.BindingContext;

    /// <summary>A radio group whose buttons are its items; checking one selects its item.</summary>
    public class MvxAppCompatRadioGroup : RadioGroup, IMvxItemsView
    {
        readonly MvxItemsSource items;
        object selectedItem;

        public MvxAppCompatRadioGroup(Context context) : base(context) =>
            items = new MvxItemsSource(this, (view, item) =>
            {
                var button = (CompoundButton)view;
                button.Id = ChildCount;
                button.Checked = Equals(item, selectedItem);
                button.CheckedChange += (_, e) => { if (e.IsChecked) SelectedItem = item; };
            });

        public IEnumerable ItemsSource { get => items.Source; set => items.Source = value; }

        public event EventHandler SelectedItemChanged;

        public object SelectedItem
        {
            get => selectedItem;
            set
            {
                if (Equals(selectedItem, value)) return;
                selectedItem = value;
                foreach (var view in Children) ((CompoundButton)view).Checked = Equals(view.Tag, value);
                Check(Children.FirstOrDefault(v => Equals(v.Tag, value))?.Id ?? -1);
                SelectedItemChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
