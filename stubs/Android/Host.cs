// Stand-in for the Android system around the app: one UI thread with its message queue, the
// activity stack and its lifecycle calls, resources read from the app's Resources folder and
// manifest, and what the screen shows besides views (toasts, dialogs, snackbar, handed intents).
using System.Collections.Concurrent;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.OS;

namespace Android.App
{
    public static class AndroidHost
    {
        static readonly BlockingCollection<Action> queue = new();
        static Thread uiThread;
        static int busy;
        static int startedCount;
        static Dictionary<int, (string Type, string Name)> names;
        static Dictionary<(string, string), int> ids;
        static XDocument manifest;

        public static Application Application { get; private set; }
        public static Assembly AppAssembly { get; private set; }
        public static List<Activity> Stack { get; } = new();
        public static Activity Top => Stack.LastOrDefault();
        public static bool Closed { get; private set; }
        public static bool NetworkOn { get; set; } = true;
        /// <summary>What happened since the screen was last printed: toasts, ads, handed intents.</summary>
        public static List<string> Events { get; } = new();
        public static List<Dialog> Dialogs { get; } = new();
        public static string ClipboardText { get; set; }
        public static Google.Android.Material.Snackbar.Snackbar Snackbar { get; set; }

        public static string BaseFolder => AppContext.BaseDirectory;
        static XDocument Manifest => manifest ??= XDocument.Load(Path.Combine(BaseFolder, "AndroidManifest.xml"));
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        public static string PackageName => Manifest.Root.Attribute("package")?.Value;
        public static string VersionName => Manifest.Root.Attribute(AndroidNs + "versionName")?.Value;
        public static string DataFolder => "/data/user/0/" + PackageName;
        public static string FilesFolder => Path.Combine(DataFolder, "files");

        #region UI thread

        public static bool IsUiThread => Thread.CurrentThread == uiThread;

        public static void Post(Action action) => queue.Add(action);

        /// <summary>Runs the action on the UI thread and waits for it.</summary>
        public static void Run(Action action)
        {
            if (IsUiThread) { action(); return; }
            var done = new ManualResetEventSlim();
            Post(() => { try { action(); } finally { done.Set(); } });
            done.Wait();
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext());
            foreach (var action in queue.GetConsumingEnumerable())
            {
                Interlocked.Increment(ref busy);
                try { action(); }
                catch (System.Exception e)
                {
                    Util.Log.Error("AndroidRuntime", "FATAL EXCEPTION: " + e);
                    Events.Add("crash: " + e.GetBaseException().Message);
                }
                finally { Interlocked.Decrement(ref busy); }
            }
        }

        /// <summary>Waits until the UI queue is empty and the thread pool has no work left.</summary>
        public static void WaitIdle(int maxMilliseconds = 10000)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(maxMilliseconds);
            long last = -1;
            for (var stable = 0; stable < 5 && DateTime.UtcNow < deadline; Thread.Sleep(20))
            {
                var completed = ThreadPool.CompletedWorkItemCount;
                var idle = queue.Count == 0 && busy == 0 && ThreadPool.PendingWorkItemCount == 0 && completed == last;
                stable = idle ? stable + 1 : 0;
                last = completed;
            }
        }

        class UiSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => AndroidHost.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Run(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }

        #endregion

        #region Application and activities

        /// <summary>Creates the application object, calls its OnCreate and starts the launcher activity.</summary>
        public static void Start(Type applicationType, Type launcherActivity)
        {
            AppAssembly = applicationType.Assembly;
            uiThread = new Thread(Loop) { IsBackground = true, Name = "main" };
            uiThread.Start();
            Run(() =>
            {
                Application = (Application)Activator.CreateInstance(applicationType);
                Application.Context = Application;
                Application.OnCreate();
                StartActivity(new Intent(Application, launcherActivity).AddFlags(ActivityFlags.NewTask));
            });
        }

        public static void StartActivity(Intent intent)
        {
            // An intent with no component is only recorded, while Android throws
            // ActivityNotFoundException when no app can handle it.
            if (intent.ComponentType == null)
            {
                Events.Add("handed to another app: " + intent);
                return;
            }
            Run(() =>
            {
                var leaving = Top;
                // Only NewTask together with ClearTask changes the stack. ClearTop and the
                // activity's LaunchMode are never looked at, so a new instance is always pushed,
                // where Android may reuse an existing one or clear down to it.
                var clear = intent.Flags.HasFlag(ActivityFlags.ClearTask) && intent.Flags.HasFlag(ActivityFlags.NewTask);
                leaving?.PerformPause();
                var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
                activity.Intent = intent;
                Stack.Add(activity);
                activity.PerformCreate(null);
                activity.PerformStart();
                activity.PerformResume();
                if (clear)
                {
                    foreach (var old in Stack.Where(a => a != activity).ToList())
                    {
                        old.IsFinishing = true;
                        Stack.Remove(old);
                        old.PerformStop();
                        old.PerformDestroy();
                    }
                }
                else if (leaving != null)
                {
                    leaving.PerformSaveInstanceState(new Bundle());
                    leaving.PerformStop();
                }
            });
        }

        public static void Finish(Activity activity)
        {
            Run(() =>
            {
                if (!Stack.Contains(activity)) return;
                var wasTop = activity == Top;
                if (wasTop) activity.PerformPause();
                Stack.Remove(activity);
                if (wasTop && Top != null)
                {
                    Top.PerformStart();
                    Top.PerformResume();
                }
                activity.PerformStop();
                activity.PerformDestroy();
                Dialogs.RemoveAll(d => d.Context == activity);
                if (Stack.Count == 0)
                {
                    Closed = true;
                    Events.Add("app closed");
                }
            });
        }

        /// <summary>The back button: cancels a cancelable dialog first, else goes to the top activity.</summary>
        public static void Back()
        {
            Run(() =>
            {
                var dialog = Dialogs.LastOrDefault(d => d.Context == Top);
                if (dialog != null)
                {
                    if (dialog.Cancelable) dialog.Dismiss();
                    return;
                }
                Top?.OnBackPressed();
            });
        }

        /// <summary>Ends the app as the system does when its process is stopped.</summary>
        public static void Stop()
        {
            Run(() =>
            {
                Top?.PerformPause();
                foreach (var activity in Stack.AsEnumerable().Reverse().ToList())
                {
                    Stack.Remove(activity);
                    activity.PerformStop();
                    activity.PerformDestroy();
                }
            });
            queue.CompleteAdding();
        }

        internal static void Started(bool started)
        {
            startedCount += started ? 1 : -1;
            if (started && startedCount == 1) AndroidX.Lifecycle.ProcessLifecycleOwner.Get().DispatchStart();
        }

        #endregion

        #region Resources

        static void LoadIds()
        {
            if (names != null) return;
            names = new();
            ids = new();
            var constants = AppAssembly?.GetType("_Microsoft.Android.Resource.Designer.ResourceConstant");
            foreach (var kind in constants?.GetNestedTypes() ?? Array.Empty<Type>())
            {
                var type = kind.Name switch { "Animation" => "anim", _ => kind.Name.ToLowerInvariant() };
                foreach (var field in kind.GetFields().Where(f => f.IsLiteral))
                {
                    var id = (int)field.GetRawConstantValue();
                    names[id] = (type, field.Name);
                    ids[(type, field.Name)] = id;
                }
            }
        }

        public static int GetId(string type, string name)
        {
            LoadIds();
            return ids.TryGetValue((type, name), out var id) ? id : 0;
        }

        public static (string Type, string Name) GetName(int id)
        {
            LoadIds();
            return names.TryGetValue(id, out var name) ? name : (null, null);
        }

        /// <summary>Parses "@type/name" or "@+id/name" into a resource id.</summary>
        public static int Reference(string value)
        {
            if (value == null || !value.StartsWith('@')) return 0;
            var parts = value.TrimStart('@', '+').Split('/');
            return GetId(parts[0], parts[1]);
        }

        public static XDocument LoadXml(int id)
        {
            var (type, name) = GetName(id);
            return XDocument.Load(Path.Combine(BaseFolder, "Resources", type, name + ".xml"));
        }

        /// <summary>A value from Resources/values: a string or a color.</summary>
        public static string GetValue(int id)
        {
            var (type, name) = GetName(id);
            var folder = Path.Combine(BaseFolder, "Resources", "values");
            return Directory.GetFiles(folder, "*.xml")
                .SelectMany(f => XDocument.Load(f).Root.Elements(type))
                .FirstOrDefault(e => e.Attribute("name")?.Value == name)?.Value
                ?? throw new Content.Res.Resources.NotFoundException($"{type}/{name}");
        }

        #endregion
    }
}
