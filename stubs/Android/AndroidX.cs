// Stand-in for the AndroidX, Material Components and MAUI Essentials bindings the app uses:
// AppCompat activities with a toolbar and options menu, fragments, ViewPager, RecyclerView,
// alert dialogs, snackbar, bottom navigation, the process lifecycle, Platform and Connectivity.
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;

namespace AndroidX.Activity
{
    using AndroidX.Core.View;

    public class ComponentActivity : global::Android.App.Activity
    {
        readonly List<IMenuProvider> menuProviders = new();

        /// <summary>The options menu, built by the menu providers.</summary>
        public IMenu OptionsMenu { get; } = new Menu();

        public void AddMenuProvider(IMenuProvider provider)
        {
            if (menuProviders.Contains(provider)) return;
            menuProviders.Add(provider);
            InvalidateOptionsMenu();
        }

        public void RemoveMenuProvider(IMenuProvider provider)
        {
            if (menuProviders.Remove(provider)) InvalidateOptionsMenu();
        }

        /// <summary>
        /// The menu is rebuilt here and now, unlike Android, which only marks it out of date and
        /// rebuilds it when it is next needed.
        /// </summary>
        public void InvalidateOptionsMenu()
        {
            OptionsMenu.Clear();
            foreach (var provider in menuProviders) provider.OnCreateMenu(OptionsMenu, MenuInflater);
        }

        /// <summary>An options item chosen: the providers first, then the activity.</summary>
        public bool SelectOptionsItem(IMenuItem item) =>
            menuProviders.ToList().Any(p => p.OnMenuItemSelected(item)) || OnOptionsItemSelected(item);
    }
}

namespace AndroidX.Core.View
{
    public interface IMenuProvider
    {
        void OnCreateMenu(IMenu menu, MenuInflater menuInflater);
        bool OnMenuItemSelected(IMenuItem menuItem);
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) =>
            unchecked((int)Convert.ToUInt32(AndroidHost.GetValue(id).TrimStart('#').PadLeft(8, 'F'), 16));
    }
}

namespace AndroidX.Core.Content.Resources
{
    public static class ResourcesCompat
    {
        /// <summary>The typeface of a font resource; it knows the resource's name.</summary>
        public static Android.Graphics.Typeface GetFont(Context context, int id)
        {
            var (type, name) = AndroidHost.GetName(id);
            if (type != "font") throw new global::Android.Content.Res.Resources.NotFoundException(id.ToString());
            return new Android.Graphics.Typeface { Name = name };
        }
    }
}

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : AndroidX.Activity.ComponentActivity { }

    public class Fragment : Java.Lang.Object
    {
        public FragmentActivity Activity { get; private set; }
        public Context Context => Activity;
        public View View { get; private set; }
        public virtual bool UserVisibleHint { get; set; } = true;

        public FragmentActivity RequireActivity() => Activity ?? throw new InvalidOperationException("Fragment not attached to an activity.");

        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }

        /// <summary>Attaches the fragment to its activity, creates it and its view inside the container.</summary>
        public View Create(FragmentActivity activity, ViewGroup container)
        {
            Activity = activity;
            // Only OnCreate, OnCreateView and OnViewCreated run, each with a null saved state. A
            // real fragment would also get OnAttach, OnStart and OnResume.
            OnCreate(null);
            View = OnCreateView(activity.LayoutInflater, container, null);
            OnViewCreated(View, null);
            return View;
        }

        public void Destroy()
        {
            OnDestroyView();
            View = null;
            OnDestroy();
        }
    }
}

namespace AndroidX.AppCompat.App
{
    using AndroidX.AppCompat.Widget;

    public class ActionBar : Java.Lang.Object
    {
        public bool DisplayHomeAsUp { get; private set; }
        public bool DisplayShowTitle { get; private set; } = true;
        public void SetDisplayHomeAsUpEnabled(bool value) => DisplayHomeAsUp = value;
        public void SetDisplayShowTitleEnabled(bool value) => DisplayShowTitle = value;
    }

    public class AppCompatActivity : global::AndroidX.Fragment.App.FragmentActivity
    {
        public Toolbar SupportToolbar { get; private set; }
        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(Toolbar toolbar)
        {
            SupportToolbar = toolbar;
            SupportActionBar = new ActionBar();
        }

        /// <summary>The fragments go with their activity.</summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            foreach (var fragment in Fragments) fragment.Destroy();
        }

        /// <summary>Fragments hosted by the activity's pagers.</summary>
        public IEnumerable<AndroidX.Fragment.App.Fragment> Fragments => Pagers(ContentView).SelectMany(p => p.Pages);

        static IEnumerable<AndroidX.ViewPager.Widget.ViewPager> Pagers(View view) =>
            view == null ? Enumerable.Empty<AndroidX.ViewPager.Widget.ViewPager>()
                : (view is AndroidX.ViewPager.Widget.ViewPager p ? new[] { p } : Enumerable.Empty<AndroidX.ViewPager.Widget.ViewPager>())
                    .Concat(view.Children.SelectMany(Pagers));
    }

    /// <summary>An alert dialog: title, message, up to two buttons, and single- or multi-choice items.</summary>
    public class AlertDialog : Dialog
    {
        readonly Dictionary<int, (Button Button, EventHandler<DialogClickEventArgs> Handler)> buttons = new();
        IDialogInterfaceOnShowListener showListener;

        internal AlertDialog(Context context) => Context = context;

        public string Title { get; internal set; }
        public string Message { get; internal set; }
        public string[] Items { get; internal set; } = Array.Empty<string>();
        public bool[] CheckedItems { get; internal set; }
        public bool MultiChoice { get; internal set; }
        internal Action<int> ItemChosen { get; set; }
        public IEnumerable<Button> Buttons => buttons.OrderBy(b => -b.Key).Select(b => b.Value.Button);

        internal void SetButton(int which, string text, EventHandler<DialogClickEventArgs> handler) =>
            buttons[which] = (new Button(Context) { Text = text }, handler);

        public Button GetButton(int whichButton) => buttons.TryGetValue(whichButton, out var b) ? b.Button : null;

        public void SetOnShowListener(IDialogInterfaceOnShowListener listener) => showListener = listener;

        public override void Show()
        {
            base.Show();
            showListener?.OnShow(this);
        }

        /// <summary>A button pressed: its handler runs and the dialog closes.</summary>
        public void Press(Button button)
        {
            var (which, (_, handler)) = buttons.First(b => b.Value.Button == button);
            Dismiss();
            handler?.Invoke(this, new DialogClickEventArgs(which));
        }

        /// <summary>An item chosen: single choice checks it alone, multi choice toggles it.</summary>
        public void Choose(int index)
        {
            if (!MultiChoice) for (var i = 0; i < CheckedItems.Length; i++) CheckedItems[i] = false;
            CheckedItems[index] = !MultiChoice || !CheckedItems[index];
            ItemChosen?.Invoke(index);
        }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        public string Title { get; set; }
        public Drawable NavigationIcon { get; set; }
        public Drawable OverflowIcon { get; set; }
    }

    public class SearchView : LinearLayout
    {
        public SearchView(Context context) : base(context) { }

        public int MaxWidth { get; set; }
        public string Query { get; private set; } = "";
        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;

        public void SetQuery(string query, bool submit)
        {
            Query = query;
            // The submit flag is ignored, so no query is ever submitted here. Android submits the
            // query when the flag is true.
            QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(false, query));
        }

        public class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(bool handled, string newText) { Handled = handled; NewText = newText; }
            public bool Handled { get; set; }
            public string NewText { get; }
        }
    }
}

namespace AndroidX.CoordinatorLayout.Widget
{
    public class CoordinatorLayout : ViewGroup { public CoordinatorLayout(Context context) : base(context) { } }
}

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        public RecyclerView(Context context) : base(context) { }
        public bool HasFixedSize { get; set; }
        public int ItemViewCacheSize { get; private set; }
        public bool LayoutAnimationScheduled { get; private set; }
        public void SetItemViewCacheSize(int size) => ItemViewCacheSize = size;
        public void ScheduleLayoutAnimation() => LayoutAnimationScheduled = true;
    }
}

namespace AndroidX.ViewPager.Widget
{
    using AndroidX.Fragment.App;

    /// <summary>Pages of fragments; only the current page's view is on screen.</summary>
    public class ViewPager : ViewGroup
    {
        readonly List<IOnPageChangeListener> listeners = new();

        public ViewPager(Context context) : base(context) { }

        public List<Fragment> Pages { get; } = new();
        public int CurrentItem { get; private set; }
        public int OffscreenPageLimit { get; set; } = 1;
        /// <summary>
        /// OffscreenPageLimit is kept but unused: only the current page's view counts as a child.
        /// Android's ViewPager also keeps that many pages on each side.
        /// </summary>
        public override IEnumerable<View> Children => Pages.Skip(CurrentItem).Take(1).Where(p => p.View != null).Select(p => p.View);

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => listeners.Add(listener);

        /// <summary>Adds a fragment as the next page, creates its view, and tells it whether it is the current page.</summary>
        public void AddPage(Fragment fragment, FragmentActivity activity)
        {
            Pages.Add(fragment);
            var view = fragment.Create(activity, this);
            if (view != null) view.Parent = this;
            fragment.UserVisibleHint = Pages.Count - 1 == CurrentItem;
        }

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            // An out-of-range item is ignored here, where Android clamps it to the first or last
            // page. Listeners hear only OnPageSelected and never the scroll calls.
            if (item == CurrentItem || item < 0 || item >= Pages.Count) return;
            Pages[CurrentItem].UserVisibleHint = false;
            CurrentItem = item;
            Pages[item].UserVisibleHint = true;
            foreach (var listener in listeners.ToList()) listener.OnPageSelected(item);
        }

        public interface IOnPageChangeListener
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }
    }
}

namespace AndroidX.Lifecycle
{
    public interface ILifecycleObserver { }

    public class Lifecycle : Java.Lang.Object
    {
        internal readonly List<ILifecycleObserver> Observers = new();

        /// <summary>
        /// An observer added while the app is already started hears nothing until the next start.
        /// AndroidX brings a new observer up to the current state at once.
        /// </summary>
        public void AddObserver(ILifecycleObserver observer) => Observers.Add(observer);

        public class Event : Java.Lang.Object
        {
            [AttributeUsage(AttributeTargets.Method)]
            public class OnStartAttribute : Attribute { }
        }
    }

    /// <summary>The app's process as a whole: its observers hear OnStart when the app comes to the foreground.</summary>
    public class ProcessLifecycleOwner : Java.Lang.Object
    {
        static readonly ProcessLifecycleOwner instance = new();

        public static ProcessLifecycleOwner Get() => instance;

        public Lifecycle Lifecycle { get; } = new();

        internal void DispatchStart()
        {
            foreach (var observer in Lifecycle.Observers.ToList())
                foreach (var method in observer.GetType().GetMethods().Where(m => m.GetCustomAttribute<Lifecycle.Event.OnStartAttribute>() != null))
                    method.Invoke(observer, null);
        }
    }
}

namespace Google.Android.Material.AppBar
{
    public class AppBarLayout : LinearLayout { public AppBarLayout(Context context) : base(context) { } }
    public class MaterialToolbar : AndroidX.AppCompat.Widget.Toolbar { public MaterialToolbar(Context context) : base(context) { } }
}

namespace Google.Android.Material.Tabs
{
    public class TabLayout : FrameLayout { public TabLayout(Context context) : base(context) { } }
}

namespace Google.Android.Material.FloatingActionButton
{
    public class FloatingActionButton : ImageView { public FloatingActionButton(Context context) : base(context) { } }
}

namespace Google.Android.Material.Navigation
{
    public class NavigationBarView : FrameLayout
    {
        IOnItemSelectedListener listener;

        public NavigationBarView(Context context) : base(context) { }

        public IMenu Menu { get; } = new Menu();

        public void SetOnItemSelectedListener(IOnItemSelectedListener listener) => this.listener = listener;

        protected internal override void OnFinishInflate()
        {
            new MenuInflater(Context).Inflate(AndroidHost.Reference(LayoutAttributes.GetValueOrDefault("menu")), Menu);
            if (Menu.Size() > 0) Menu.GetItem(0).SetChecked(true);
        }

        /// <summary>An item tapped: the listener decides whether it becomes the checked one.</summary>
        public void Select(IMenuItem item)
        {
            if (listener?.OnNavigationItemSelected(item) == true) item.SetChecked(true);
        }

        public interface IOnItemSelectedListener
        {
            bool OnNavigationItemSelected(IMenuItem item);
        }
    }
}

namespace Google.Android.Material.BottomNavigation
{
    public class BottomNavigationView : Google.Android.Material.Navigation.NavigationBarView
    {
        public BottomNavigationView(Context context) : base(context) { }
    }
}

namespace Google.Android.Material.Dialog
{
    using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

    public class MaterialAlertDialogBuilder : Java.Lang.Object
    {
        readonly AlertDialog dialog;

        public MaterialAlertDialogBuilder(Context context, int overrideThemeResId)
        {
            if (AndroidHost.GetName(overrideThemeResId).Type != "style") throw new global::Android.Content.Res.Resources.NotFoundException(overrideThemeResId.ToString());
            dialog = new AlertDialog(context);
        }

        public MaterialAlertDialogBuilder SetTitle(string title) { dialog.Title = title; return this; }
        public MaterialAlertDialogBuilder SetMessage(string message) { dialog.Message = message; return this; }
        public MaterialAlertDialogBuilder SetCancelable(bool cancelable) { dialog.Cancelable = cancelable; return this; }

        public MaterialAlertDialogBuilder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
        {
            dialog.SetButton((int)DialogButtonType.Positive, text, handler);
            return this;
        }

        public MaterialAlertDialogBuilder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
        {
            dialog.SetButton((int)DialogButtonType.Negative, text, handler);
            return this;
        }

        public MaterialAlertDialogBuilder SetSingleChoiceItems(ISpanned[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler)
        {
            dialog.Items = items.Select(i => i.ToString()).ToArray();
            dialog.CheckedItems = dialog.Items.Select((_, i) => i == checkedItem).ToArray();
            dialog.ItemChosen = i => handler(dialog, new DialogClickEventArgs(i));
            return this;
        }

        public MaterialAlertDialogBuilder SetMultiChoiceItems(ISpanned[] items, bool[] checkedItems, EventHandler<DialogMultiChoiceClickEventArgs> handler)
        {
            dialog.Items = items.Select(i => i.ToString()).ToArray();
            dialog.CheckedItems = checkedItems;
            dialog.MultiChoice = true;
            dialog.ItemChosen = i => handler(dialog, new DialogMultiChoiceClickEventArgs(i, checkedItems[i]));
            return this;
        }

        public AlertDialog Create() => dialog;
    }
}

namespace Google.Android.Material.Snackbar
{
    /// <summary>A message at the bottom of the screen with an optional action; it goes after its duration.</summary>
    public class Snackbar : Java.Lang.Object
    {
        Action<View> action;
        DateTime shownAt;

        public string Text { get; private set; }
        public int Duration { get; private set; }
        public View View { get; private set; }
        public Button ActionView { get; private set; }
        /// <summary>
        /// Duration counts as milliseconds, so Snackbar's own length constants, which are zero or
        /// negative, make it gone at once here. Android shows them for a short, long or indefinite
        /// time.
        /// </summary>
        public bool IsShown => AndroidHost.Snackbar == this && DateTime.UtcNow < shownAt.AddMilliseconds(Duration);

        public static Snackbar Make(View view, string text, int duration)
        {
            var layout = new LinearLayout(view.Context);
            var button = new Button(view.Context) { Id = AndroidHost.GetId("id", "snackbar_action"), Visibility = ViewStates.Gone };
            layout.AddView(new TextView(view.Context) { Text = text });
            layout.AddView(button);
            return new Snackbar { Text = text, Duration = duration, View = layout, ActionView = button };
        }

        public Snackbar SetAction(string text, Action<View> listener)
        {
            ActionView.Text = text;
            ActionView.Visibility = ViewStates.Visible;
            action = listener;
            return this;
        }

        public void Show()
        {
            shownAt = DateTime.UtcNow;
            AndroidHost.Snackbar = this;
        }

        /// <summary>The action pressed: it runs and the snackbar goes.</summary>
        public void PressAction()
        {
            AndroidHost.Snackbar = null;
            action?.Invoke(ActionView);
        }
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    public static class Platform
    {
        static Activity current;
        static bool tracking;

        public static Activity CurrentActivity => current;

        /// <summary>Starts tracking the resumed activity of the activity's application.</summary>
        public static void Init(Activity activity, Bundle bundle)
        {
            current = activity;
            if (tracking) return;
            tracking = true;
            activity.Application.RegisterActivityLifecycleCallbacks(new Tracker());
        }

        class Tracker : Java.Lang.Object, Application.IActivityLifecycleCallbacks
        {
            public void OnActivityCreated(Activity activity, Bundle savedInstanceState) => current = activity;
            public void OnActivityResumed(Activity activity) => current = activity;
            public void OnActivityStarted(Activity activity) { }
            public void OnActivityPaused(Activity activity) { }
            public void OnActivityStopped(Activity activity) { }
            public void OnActivitySaveInstanceState(Activity activity, Bundle outState) { }
            public void OnActivityDestroyed(Activity activity) { if (current == activity) current = null; }
        }
    }
}

namespace Microsoft.Maui.Networking
{
    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public static class Connectivity
    {
        /// <summary>The device's connection, switched by the device's network command.</summary>
        public static NetworkAccess NetworkAccess => AndroidHost.NetworkOn ? NetworkAccess.Internet : NetworkAccess.None;
    }
}
