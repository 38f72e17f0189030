// Stand-in for Mono.Android's views and widgets: a view tree with ids, parents and visibility,
// touch and click, text and check state, and LayoutInflater/MenuInflater reading the app's
// Resources/layout and Resources/menu XML files.
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views.Animations;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEvent(MotionEventActions action) => Action = action;
        public MotionEventActions Action { get; }
    }

    public class View : Java.Lang.Object
    {
        public View(Context context) => Context = context;

        public Context Context { get; }
        public int Id { get; set; }
        public virtual ViewStates Visibility { get; set; }
        public ViewGroup Parent { get; internal set; }
        /// <summary>The attributes this view had in its layout file, by local name.</summary>
        public Dictionary<string, string> LayoutAttributes { get; } = new();
        public string ContentDescription { get; set; }
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;
        public int BackgroundResource { get; private set; }
        public Color? BackgroundColor { get; private set; }
        public Animation Animation { get; private set; }
        public object Tag { get; set; }
        public virtual IEnumerable<View> Children => Enumerable.Empty<View>();

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<TouchEventArgs> Touch;

        /// <summary>A touch (down, up) then a click, unless a touch listener consumed the touch.</summary>
        public void Tap()
        {
            if (Touch != null)
            {
                var down = new TouchEventArgs(true, new MotionEvent(MotionEventActions.Down));
                Touch(this, down);
                var up = new TouchEventArgs(true, new MotionEvent(MotionEventActions.Up));
                Touch?.Invoke(this, up);
                if (down.Handled || up.Handled) return;
            }
            PerformClick();
        }

        public virtual bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public T FindViewById<T>(int id) where T : View =>
            Id == id && this is T self ? self : Children.Select(c => c.FindViewById<T>(id)).FirstOrDefault(v => v != null);

        public View FindViewById(int id) => FindViewById<View>(id);

        public ViewPropertyAnimator Animate() => new(this);
        public void SetBackgroundResource(int resid) => BackgroundResource = resid;
        public void SetBackgroundColor(Color color) => BackgroundColor = color;
        public void StartAnimation(Animation animation)
        {
            Animation = animation;
            animation.Started = true;
        }
        public void ClearAnimation() => Animation = null;
        /// <summary>
        /// This stub always reports success, while Android returns false for a view that is not
        /// focusable or not visible.
        /// </summary>
        public bool RequestFocus() => true;

        /// <summary>Called once the view's children and attributes are in place.</summary>
        protected internal virtual void OnFinishInflate() { }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }

        public class LongClickEventArgs : EventArgs
        {
            public bool Handled { get; set; } = true;
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new();

        public ViewGroup(Context context) : base(context) { }

        public override IEnumerable<View> Children => children;
        public int ChildCount => children.Count;
        public View GetChildAt(int index) => children[index];

        public virtual void AddView(View child)
        {
            children.Add(child);
            child.Parent = this;
        }

        public void RemoveView(View child)
        {
            children.Remove(child);
            child.Parent = null;
        }

        public void RemoveAllViews() => children.ToList().ForEach(RemoveView);
    }

    public class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View view;
        float? scaleX, scaleY;

        internal ViewPropertyAnimator(View view) => this.view = view;

        public ViewPropertyAnimator ScaleX(float value) { scaleX = value; return this; }
        public ViewPropertyAnimator ScaleY(float value) { scaleY = value; return this; }
        public ViewPropertyAnimator SetDuration(long duration) => this;
        public void Cancel() { scaleX = scaleY = null; }

        /// <summary>Runs to the end at once: the device has no frames to animate.</summary>
        public void Start()
        {
            view.ScaleX = scaleX ?? view.ScaleX;
            view.ScaleY = scaleY ?? view.ScaleY;
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        static Dictionary<string, Type> viewTypes;
        readonly Context context;

        public LayoutInflater(Context context) => this.context = context;

        public View Inflate(int resource, ViewGroup root)
        {
            var view = Create(AndroidHost.LoadXml(resource).Root);
            if (root == null) return view;
            root.AddView(view);
            return root;
        }

        View Create(XElement element)
        {
            var type = ResolveType(element.Name.LocalName) ?? throw new InflateException(element.Name.LocalName);
            var view = (View)Activator.CreateInstance(type, context);
            foreach (var attribute in element.Attributes())
                view.LayoutAttributes[attribute.Name.LocalName] = attribute.Value;
            view.Id = AndroidHost.Reference(view.LayoutAttributes.GetValueOrDefault("id"));
            view.Visibility = view.LayoutAttributes.GetValueOrDefault("visibility") switch
            {
                "gone" => ViewStates.Gone,
                "invisible" => ViewStates.Invisible,
                _ => ViewStates.Visible
            };
            if (view is Widget.TextView text)
            {
                text.Text = Text(element.Attribute(AndroidNs + "text")?.Value);
                text.Hint = Text(element.Attribute(AndroidNs + "hint")?.Value);
            }
            if (view is Widget.CompoundButton button) button.Checked = element.Attribute(AndroidNs + "checked")?.Value == "true";
            if (view is Widget.ImageView image && view.LayoutAttributes.TryGetValue("src", out var src))
                image.SetImageResource(AndroidHost.Reference(src));
            foreach (var child in element.Elements())
                ((ViewGroup)view).AddView(Create(child));
            view.OnFinishInflate();
            return view;
        }

        static string Text(string value) =>
            value?.StartsWith("@string/") == true ? AndroidHost.GetValue(AndroidHost.Reference(value)) : value;

        /// <summary>A layout's element name to its view class: short names are Android's widgets.</summary>
        public static Type ResolveType(string name)
        {
            viewTypes ??= AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
                .Where(t => typeof(View).IsAssignableFrom(t) && t.FullName != null)
                .GroupBy(t => t.FullName.ToLowerInvariant())
                .ToDictionary(g => g.Key, g => g.First());
            var key = name.ToLowerInvariant();
            if (key.StartsWith("com.")) key = key[4..];
            foreach (var candidate in new[] { key, "android.widget." + key, "android.views." + key, "android.webkit." + key })
                if (viewTypes.TryGetValue(candidate, out var type)) return type;
            return null;
        }

        public class InflateException : System.Exception
        {
            public InflateException(string name) : base("Binary XML file: Error inflating class " + name) { }
        }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        string Title { get; }
        Drawable Icon { get; }
        View ActionView { get; }
        bool IsChecked { get; }
        IMenuItem SetChecked(bool @checked);
    }

    public interface IMenu
    {
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        int Size();
        void Clear();
        IList<IMenuItem> Items { get; }
    }

    public class Menu : Java.Lang.Object, IMenu
    {
        public IList<IMenuItem> Items { get; } = new List<IMenuItem>();
        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
        public IMenuItem GetItem(int index) => Items[index];
        public int Size() => Items.Count;
        public void Clear() => Items.Clear();
    }

    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        internal Menu Menu { get; init; }
        public int ItemId { get; init; }
        public string Title { get; init; }
        public Drawable Icon { get; init; }
        public View ActionView { get; init; }
        public bool IsChecked { get; private set; }

        /// <summary>Checking an item unchecks the others of its menu, as a checkable group does.</summary>
        public IMenuItem SetChecked(bool @checked)
        {
            // This stub unchecks every other item of the menu, while Android does so only within a
            // group with single checkable behavior.
            if (@checked) foreach (MenuItem other in Menu.Items) other.IsChecked = false;
            IsChecked = @checked;
            return this;
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        readonly Context context;

        public MenuInflater(Context context) => this.context = context;

        public void Inflate(int menuRes, IMenu menu)
        {
            foreach (var item in AndroidHost.LoadXml(menuRes).Root.Elements().Where(e => e.Name.LocalName == "item"))
            {
                string Attribute(string name) => item.Attributes().FirstOrDefault(a => a.Name.LocalName == name)?.Value;
                var actionViewClass = Attribute("actionViewClass");
                var icon = AndroidHost.Reference(Attribute("icon"));
                menu.Items.Add(new MenuItem
                {
                    Menu = (Menu)menu,
                    ItemId = AndroidHost.Reference(Attribute("id")),
                    Title = Attribute("title"),
                    Icon = icon == 0 ? null : new Drawable(icon),
                    ActionView = actionViewClass == null ? null : (View)Activator.CreateInstance(LayoutInflater.ResolveType(actionViewClass), context)
                });
            }
        }
    }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object
    {
        public int ResourceId { get; init; }
        public bool Started { get; internal set; }
        public void Reset() => Started = false;
    }

    public static class AnimationUtils
    {
        public static Animation LoadAnimation(Context context, int id) =>
            AndroidHost.GetName(id).Type == "anim" ? new Animation { ResourceId = id } : throw new Content.Res.Resources.NotFoundException(id.ToString());
    }
}

namespace Android.Views.InputMethods
{
    public enum ShowFlags { Implicit = 1, Forced = 2 }

    public class InputMethodManager : Java.Lang.Object
    {
        public bool ShowSoftInput(View view, ShowFlags flags) => view != null;
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class FrameLayout : ViewGroup { public FrameLayout(Context context) : base(context) { } }
    public class LinearLayout : ViewGroup { public LinearLayout(Context context) : base(context) { } }
    public class RelativeLayout : ViewGroup { public RelativeLayout(Context context) : base(context) { } }
    public class ScrollView : FrameLayout { public ScrollView(Context context) : base(context) { } }

    public class TextView : View
    {
        string text;

        public TextView(Context context) : base(context) { }

        public string Text
        {
            get => text;
            set
            {
                // Setting equal text raises no event in this stub, while Android's TextView
                // notifies its text watchers on every set.
                if (text == value) return;
                text = value;
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(value));
            }
        }

        public string Hint { get; set; }
        public Typeface Typeface { get; set; }
        public Color? TextColor { get; private set; }
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public void SetTextColor(Color color) => TextColor = color;
        public void SetTextColor(Content.Res.ColorStateList colors) => TextColor = colors.DefaultColor;
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(string editable) => Editable = editable;
        public string Editable { get; }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public int SelectionStart { get; private set; }
        public void SetSelection(int index) => SelectionStart = index;
    }

    public class Button : TextView { public Button(Context context) : base(context) { } }
    public class CheckedTextView : TextView { public CheckedTextView(Context context) : base(context) { } }

    public class CompoundButton : Button
    {
        bool isChecked;

        public CompoundButton(Context context) : base(context) { }

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }

        public virtual void Toggle() => Checked = !Checked;

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) => IsChecked = isChecked;
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton { public CheckBox(Context context) : base(context) { } }
    public class Switch : CompoundButton { public Switch(Context context) : base(context) { } }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }

        /// <summary>A radio button is only checked by a touch, never unchecked.</summary>
        public override void Toggle() => Checked = true;
    }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context) { }

        public int CheckedRadioButtonId { get; private set; } = -1;
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public void Check(int id)
        {
            // This stub always raises the event and leaves the child radio buttons unchanged.
            // Android ignores a repeat of the current id and checks or unchecks the child buttons.
            CheckedRadioButtonId = id;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId) => CheckedId = checkedId;
            public int CheckedId { get; }
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public int ImageResource { get; private set; }
        public Color? ColorFilter { get; private set; }
        public void SetImageResource(int resId) => ImageResource = resId;
        public void SetColorFilter(Color color) => ColorFilter = color;
    }

    public class SeekBar : View
    {
        public SeekBar(Context context) : base(context) { }
        /// <summary>
        /// Setting progress here neither clamps the value nor raises ProgressChanged, while Android
        /// clamps it to the bar's range and notifies the listener.
        /// </summary>
        public int Progress { get; set; }
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public class ProgressChangedEventArgs : EventArgs { }
    }

    public class RatingBar : View
    {
        public RatingBar(Context context) : base(context) { }
        /// <summary>
        /// Setting the rating raises no RatingBarChange in this stub, while Android notifies the
        /// listener.
        /// </summary>
        public float Rating { get; set; }
        public event EventHandler<RatingBarChangeEventArgs> RatingBarChange;

        public class RatingBarChangeEventArgs : EventArgs { }
    }

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        readonly Context context;
        string text;

        public Toast(Context context) => this.context = context;

        public ToastLength Duration { get; set; }
        public View View { get; set; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new(context) { text = text, Duration = duration };

        /// <summary>The device screen shows the toast's text, from its custom view when it has one.</summary>
        public void Show()
        {
            var shown = text ?? string.Join(" ", Texts(View));
            AndroidHost.Events.Add("toast: " + shown);
        }

        public void Cancel() { }

        static IEnumerable<string> Texts(View view) =>
            view == null ? Enumerable.Empty<string>() : (view is TextView t ? new[] { t.Text } : Enumerable.Empty<string>()).Concat(view.Children.SelectMany(Texts));
    }
}

namespace Android.Webkit
{
    public class WebViewClient : Java.Lang.Object { }

    public class WebView : Views.View
    {
        public WebView(Context context) : base(context) { }
        public string Url { get; private set; }
        public WebViewClient Client { get; private set; }
        public void LoadUrl(string url) => Url = url;
        public void SetWebViewClient(WebViewClient client) => Client = client;
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int argb) => ToArgb = argb;
        public Color(byte r, byte g, byte b, byte a = 255) => ToArgb = a << 24 | r << 16 | g << 8 | b;
        public int ToArgb { get; }
        public static Color White => new(unchecked((int)0xFFFFFFFF));
        public static Color Gray => new(unchecked((int)0xFF888888));
        public static Color Black => new(unchecked((int)0xFF000000));
        public override string ToString() => "#" + ToArgb.ToString("X8");
    }

    public class Typeface : Java.Lang.Object
    {
        public string Name { get; init; }
    }

    public class ColorFilter : Java.Lang.Object { }

    public enum BlendMode { SrcAtop }

    public class BlendModeColorFilter : ColorFilter
    {
        public BlendModeColorFilter(Color color, BlendMode mode) => Color = color;
        public Color Color { get; }
    }

    public static class PorterDuff
    {
        public enum Mode { SrcAtop }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public Drawable(int resourceId) => ResourceId = resourceId;
        public int ResourceId { get; }
        public Color? Tint { get; private set; }
        public void SetColorFilter(ColorFilter filter) => Tint = (filter as BlendModeColorFilter)?.Color;
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => Tint = color;
    }
}

namespace Android.Text
{
    public interface ISpanned : Java.Lang.ICharSequence { }

    public enum FromHtmlOptions { ModeLegacy = 0 }

    public static class Html
    {
        public static ISpanned FromHtml(string source, FromHtmlOptions flags) => FromHtml(source);

        /// <summary>The text without its markup.</summary>
        public static ISpanned FromHtml(string source) =>
            new Spanned(System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(source, "<[^>]*>", "")));

        class Spanned : Java.Lang.Object, ISpanned
        {
            readonly string text;
            public Spanned(string text) => this.text = text;
            public override string ToString() => text;
        }
    }
}

namespace Android.Util
{
    /// <summary>The device log, on standard error.</summary>
    public static class Log
    {
        static readonly object gate = new();

        static int Write(string level, string tag, string message)
        {
            lock (gate) Console.Error.WriteLine($"{level}/{tag}: {message}");
            // This stub always returns 0, while Android returns the number of bytes written.
            return 0;
        }

        public static int Verbose(string tag, string msg) => Write("V", tag, msg);
        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Warn(string tag, string msg) => Write("W", tag, msg);
        public static int Error(string tag, string msg) => Write("E", tag, msg);
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// These fixed values stand for every device in this stub, while Android reports the real
        /// screen.
        /// </summary>
        public int WidthPixels { get; set; } = 1080;
        public float Density { get; set; } = 2.75f;
    }
}
