// Stand-in for Mono.Android's Android.App, Android.Content, Android.OS and Android.Net: the
// application, activities with their lifecycle, intents, bundles, package info and the clipboard.
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.App;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ApplicationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    public enum Result { Canceled = 0, Ok = -1 }

    public class Application : ContextWrapper
    {
        readonly List<IActivityLifecycleCallbacks> callbacks = new();

        public Application() { }
        public Application(IntPtr javaReference, Runtime.JniHandleOwnership transfer) { }

        public static Context Context { get; internal set; }

        public virtual void OnCreate() { }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => callbacks.Add(callback);

        internal void Dispatch(Action<IActivityLifecycleCallbacks> call) => callbacks.ToList().ForEach(call);

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityStarted(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityStopped(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityDestroyed(Activity activity);
        }
    }

    public class Activity : ContextWrapper
    {
        View contentView;
        LayoutInflater layoutInflater;

        public Intent Intent { get; set; }
        public bool IsFinishing { get; internal set; }
        public string Title { get; set; }
        public Application Application => AndroidHost.Application;
        public LayoutInflater LayoutInflater => layoutInflater ??= new LayoutInflater(this);
        public MenuInflater MenuInflater => new(this);
        public View ContentView => contentView;

        // As on Android, the application's lifecycle callbacks hear of each step from the base method.
        protected virtual void OnCreate(Bundle savedInstanceState) => AndroidHost.Application.Dispatch(c => c.OnActivityCreated(this, savedInstanceState));
        protected virtual void OnStart() => AndroidHost.Application.Dispatch(c => c.OnActivityStarted(this));
        protected virtual void OnResume() => AndroidHost.Application.Dispatch(c => c.OnActivityResumed(this));
        protected virtual void OnPause() => AndroidHost.Application.Dispatch(c => c.OnActivityPaused(this));
        protected virtual void OnStop() => AndroidHost.Application.Dispatch(c => c.OnActivityStopped(this));
        protected virtual void OnDestroy() => AndroidHost.Application.Dispatch(c => c.OnActivityDestroyed(this));
        protected virtual void OnSaveInstanceState(Bundle outState) => AndroidHost.Application.Dispatch(c => c.OnActivitySaveInstanceState(this, outState));
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnBackPressed() => Finish();

        public void Finish()
        {
            IsFinishing = true;
            AndroidHost.Finish(this);
        }

        public virtual void SetContentView(int layoutResId) => SetContentView(LayoutInflater.Inflate(layoutResId, null));

        public virtual void SetContentView(View view) => contentView = view;

        public T FindViewById<T>(int id) where T : View => contentView?.FindViewById<T>(id);

        public View FindViewById(int id) => FindViewById<View>(id);

        public void RunOnUiThread(Action action)
        {
            if (AndroidHost.IsUiThread) action();
            else AndroidHost.Post(action);
        }

        public void OverridePendingTransition(int enterAnim, int exitAnim) { }

        /// <summary>
        /// The request code is dropped and OnActivityResult is never called, unlike Android, which
        /// hands the started activity's result back.
        /// </summary>
        public void StartActivityForResult(Intent intent, int requestCode) => StartActivity(intent);

        internal void PerformCreate(Bundle bundle) => OnCreate(bundle);

        internal void PerformStart()
        {
            OnStart();
            AndroidHost.Started(true);
        }

        internal void PerformResume() => OnResume();

        internal void PerformPause() => OnPause();

        internal void PerformSaveInstanceState(Bundle outState) => OnSaveInstanceState(outState);

        internal void PerformStop()
        {
            OnStop();
            AndroidHost.Started(false);
        }

        internal void PerformDestroy() => OnDestroy();
    }

    /// <summary>A dialog on the device screen, owned by the activity it was built on.</summary>
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        public Context Context { get; protected set; }
        public bool Cancelable { get; set; } = true;
        public virtual void Show() => AndroidHost.Dialogs.Add(this);
        public void Dismiss() => AndroidHost.Dialogs.Remove(this);
        public void Cancel() => Dismiss();
    }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string ClipboardService = "clipboard";
        public const string InputMethodService = "input_method";

        public string PackageName => AndroidHost.PackageName;
        public PackageManager PackageManager => new();
        public Resources Resources => new();
        public Java.IO.File FilesDir => new(AndroidHost.FilesFolder);

        public string GetString(int resId) => AndroidHost.GetValue(resId);

        public object GetSystemService(string name) => name switch
        {
            ClipboardService => new ClipboardManager(),
            InputMethodService => new Views.InputMethods.InputMethodManager(),
            _ => null
        };

        public void StartActivity(Intent intent) => AndroidHost.StartActivity(intent);
    }

    public class ContextWrapper : Context { }

    [Flags]
    public enum ActivityFlags { ClearTop = 0x4000000, NewTask = 0x10000000, ClearTask = 0x8000 }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";

        public Intent(Context context, Type type) => ComponentType = type;
        public Intent(string action) => Action = action;
        public Intent(string action, Android.Net.Uri uri) : this(action) => Data = uri;

        public Type ComponentType { get; }
        public string Action { get; }
        public Android.Net.Uri Data { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public Dictionary<string, object> Extras { get; } = new();

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetData(Android.Net.Uri uri) { Data = uri; return this; }
        public Intent PutExtra(string name, string value) { Extras[name] = value; return this; }
        public Intent PutExtra(string name, string[] value) { Extras[name] = value; return this; }
        public string GetStringExtra(string name) => Extras.TryGetValue(name, out var v) ? v as string : null;

        public override string ToString() =>
            $"{Action} {Data}" + string.Concat(Extras.Select(e => $" {e.Key}={(e.Value is string[] a ? string.Join(",", a) : e.Value)}"));
    }

    public class ActivityNotFoundException : System.Exception { }

    public interface IDialogInterface { void Dismiss(); }

    public interface IDialogInterfaceOnShowListener { void OnShow(IDialogInterface dialog); }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) => Which = which;
        public int Which { get; }
    }

    public class DialogMultiChoiceClickEventArgs : DialogClickEventArgs
    {
        public DialogMultiChoiceClickEventArgs(int which, bool isChecked) : base(which) => IsChecked = isChecked;
        public bool IsChecked { get; }
    }

    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

    public class ClipData : Java.Lang.Object
    {
        public string Label { get; private init; }
        public string Text { get; private init; }
        public static ClipData NewPlainText(string label, string text) => new() { Label = label, Text = text };
    }

    public class ClipboardManager : Java.Lang.Object
    {
        public ClipData PrimaryClip
        {
            get => AndroidHost.ClipboardText == null ? null : ClipData.NewPlainText(null, AndroidHost.ClipboardText);
            set => AndroidHost.ClipboardText = value?.Text;
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Portrait = 1 }

    public enum LaunchMode { Multiple, SingleTop, SingleTask, SingleInstance }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; init; }
        public string VersionName { get; init; }
    }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>
        /// The flags are ignored, and only the package name and version name are filled in.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, int flags) =>
            packageName == AndroidHost.PackageName
                ? new PackageInfo { PackageName = packageName, VersionName = AndroidHost.VersionName }
                : throw new NameNotFoundException();

        public class NameNotFoundException : System.Exception { }
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public Util.DisplayMetrics DisplayMetrics { get; } = new();

        /// <summary>
        /// defPackage is ignored, so the name is looked up among this app's own resources only.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage) => AndroidHost.GetId(defType, name);

        public class NotFoundException : System.Exception
        {
            public NotFoundException(string message) : base(message) { }
        }
    }

    public class ColorStateList : Java.Lang.Object
    {
        public Graphics.Color DefaultColor { get; private init; }
        public static ColorStateList ValueOf(Graphics.Color color) => new() { DefaultColor = color };
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, string> values = new();
        public void PutString(string key, string value) => values[key] = value;
        public string GetString(string key, string defaultValue = null) => values.TryGetValue(key, out var v) ? v : defaultValue;
    }

    public enum BuildVersionCodes { N = 24, Q = 29, Tiramisu = 33 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// This always reports Tiramisu, where Android reports the device's own level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string value;
        Uri(string value) => this.value = value;
        public static Uri Parse(string uriString) => new(uriString);
        public override string ToString() => value;
    }
}

namespace Android
{
    /// <summary>The platform's own resource ids.</summary>
    public static class Resource
    {
        public static class Id
        {
            public const int Home = 16908332;
        }
    }
}
