// Stand-in for Xamarin.Google.Android.Play.Core's in-app update: the update check reports no
// update available, and fails when the device is offline; results arrive on the UI thread.
using Android.App;
using Android.Content;
using Log = Android.Util.Log;

namespace Xamarin.Google.Android.Play.Core
{
    public static class UpdateAvailability
    {
        public const int UpdateNotAvailable = 1;
        public const int UpdateAvailable = 2;
    }

    public static class AppUpdateType
    {
        public const int Flexible = 0;
        public const int Immediate = 1;
    }
}

namespace Xamarin.Google.Android.Play.Core.Tasks
{
    public interface IOnSuccessListener { void OnSuccess(Java.Lang.Object result); }
    public interface IOnFailureListener { void OnFailure(Java.Lang.Exception e); }

    /// <summary>A pending result: listeners added before or after it completes are called on the UI thread.</summary>
    public class Task : Java.Lang.Object
    {
        readonly List<IOnSuccessListener> onSuccess = new();
        readonly List<IOnFailureListener> onFailure = new();
        bool complete;

        Java.Lang.Object result;
        Java.Lang.Exception exception;

        public Task AddOnSuccessListener(IOnSuccessListener listener)
        {
            if (!complete) onSuccess.Add(listener);
            else if (exception == null) AndroidHost.Post(() => listener.OnSuccess(result));
            return this;
        }

        public Task AddOnFailureListener(IOnFailureListener listener)
        {
            if (!complete) onFailure.Add(listener);
            else if (exception != null) AndroidHost.Post(() => listener.OnFailure(exception));
            return this;
        }

        /// <summary>Completes the task on the UI thread with what the function gives or throws.</summary>
        internal Task Complete(Func<Java.Lang.Object> work)
        {
            AndroidHost.Post(() =>
            {
                try { result = work(); }
                catch (Java.Lang.Exception e) { exception = e; }
                complete = true;
                if (exception == null) onSuccess.ForEach(l => l.OnSuccess(result));
                else onFailure.ForEach(l => l.OnFailure(exception));
            });
            return this;
        }
    }
}

namespace Xamarin.Google.Android.Play.Core.AppUpdate
{
    public class AppUpdateInfo : Java.Lang.Object
    {
        readonly int availability;

        internal AppUpdateInfo(int availability) => this.availability = availability;

        public int UpdateAvailability() => availability;

        /// <summary>
        /// Any update type counts as allowed once an update is available, since the argument is
        /// ignored; Play Core answers per type.
        /// </summary>
        public bool IsUpdateTypeAllowed(int appUpdateType) => availability == Core.UpdateAvailability.UpdateAvailable;
    }

    public interface IAppUpdateManager
    {
        Tasks.Task AppUpdateInfo { get; }
        bool StartUpdateFlowForResult(AppUpdateInfo appUpdateInfo, int appUpdateType, Activity activity, int requestCode);
    }

    public static class AppUpdateManagerFactory
    {
        public static IAppUpdateManager Create(Context context) => new AppUpdateManager();

        class AppUpdateManager : Java.Lang.Object, IAppUpdateManager
        {
            public Tasks.Task AppUpdateInfo => new Tasks.Task().Complete(() =>
            {
                if (!AndroidHost.NetworkOn)
                {
                    Log.Warn("PlayCore", "update check failed: network unavailable");
                    throw new Java.Lang.Exception("Install Error: network unavailable");
                }
                Log.Info("PlayCore", "no update available");
                return new AppUpdate.AppUpdateInfo(Core.UpdateAvailability.UpdateNotAvailable);
            });

            /// <summary>The stand-in never offers an update, so no flow starts.</summary>
            public bool StartUpdateFlowForResult(AppUpdate.AppUpdateInfo appUpdateInfo, int appUpdateType, Activity activity, int requestCode)
            {
                Log.Info("PlayCore", $"update flow (type {appUpdateType}) not started: no update available");
                return false;
            }
        }
    }
}
