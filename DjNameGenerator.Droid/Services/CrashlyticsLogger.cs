/*
 * Serilog sink that forwards each log event to Firebase Crashlytics as a breadcrumb, rendered with
 * the given format provider and prefixed by its level name. Error and Fatal events that carry an
 * exception also record that exception as a non-fatal report, after converting it to a Java
 * Throwable.
 */
using System;
using Serilog.Events;
using Serilog.Formatting;
using Serilog.Core;
using Firebase.Crashlytics;

namespace DjNameGenerator.Droid.Services
{
    public class CrashlyticsLogger : ILogEventSink
    {
        private readonly IFormatProvider _formatProvider;

        public CrashlyticsLogger(IFormatProvider formatProvider)
        {
            _formatProvider = formatProvider;
        }

        public void Emit(LogEvent logEvent)
        {
            // A null format provider, as Setup passes, leaves formatting to Serilog's defaults.
            string message = logEvent.RenderMessage(_formatProvider);

            var crashlytics = FirebaseCrashlytics.Instance;

            // Verbose has no case, so those events are dropped here.
            switch (logEvent.Level)
            {
                case LogEventLevel.Information:
                    crashlytics.Log("INFO: " + message);
                    break;
                case LogEventLevel.Debug:
                    crashlytics.Log("DEBUG: " + message);
                    break;
                case LogEventLevel.Warning:
                    crashlytics.Log("WARNING: " + message);
                    break;
                case LogEventLevel.Error:
                    crashlytics.Log("ERROR: " + message);
                    if (logEvent.Exception != null)
                    {
                        // FromException wraps the .NET exception so the Java Crashlytics API can
                        // record it.
                        crashlytics.RecordException(Java.Lang.Throwable.FromException(logEvent.Exception));
                    }
                    break;
                case LogEventLevel.Fatal:
                    crashlytics.Log("FATAL: " + message);
                    if (logEvent.Exception != null)
                    {
                        crashlytics.RecordException(Java.Lang.Throwable.FromException(logEvent.Exception));
                    }
                    break;
            }
        }

        /// <summary>
        /// Logs the rendered message without a level prefix and records any attached exception
        /// whatever the level.
        /// </summary>
        private void LogToFirebaseCrashlytics(LogEvent logEvent)
        {
            var crashlytics = FirebaseCrashlytics.Instance;
            crashlytics.Log(logEvent.RenderMessage(_formatProvider));

            if (logEvent.Exception != null)
            {
                crashlytics.RecordException(Java.Lang.Throwable.FromException(logEvent.Exception));
            }
        }
    }
}
