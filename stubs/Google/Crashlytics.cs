// Stand-in for Xamarin.Firebase.Crashlytics: keeps the log lines and recorded exceptions (a test
// can read them) and writes each to the device log.
using DeviceLog = Android.Util.Log;

namespace Firebase.Crashlytics
{
    public class FirebaseCrashlytics : Java.Lang.Object
    {
        public static FirebaseCrashlytics Instance { get; } = new();

        public List<string> Logs { get; } = new();
        public List<Java.Lang.Throwable> RecordedExceptions { get; } = new();

        public void Log(string message)
        {
            lock (Logs) Logs.Add(message);
            DeviceLog.Debug("Crashlytics", message);
        }

        public void RecordException(Java.Lang.Throwable throwable)
        {
            lock (RecordedExceptions) RecordedExceptions.Add(throwable);
            DeviceLog.Error("Crashlytics", "recorded exception: " + throwable.Message);
        }
    }
}
