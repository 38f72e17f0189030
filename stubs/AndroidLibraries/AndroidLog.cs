// Stand-in for Serilog.Sinks.Xamarin: WriteTo.AndroidLog() writes each event to the device log
// (Android.Util.Log) at the matching level, tagged with its SourceContext.
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Serilog.Sinks.Xamarin
{
    public static class LoggerConfigurationXamarinExtensions
    {
        public static LoggerConfiguration AndroidLog(this LoggerSinkConfiguration sinkConfiguration) =>
            sinkConfiguration.Sink(new AndroidLogSink());
    }

    public class AndroidLogSink : ILogEventSink
    {
        public void Emit(LogEvent logEvent)
        {
            var tag = logEvent.Properties.TryGetValue("SourceContext", out var context) && context is ScalarValue { Value: string name }
                ? name
                : "Serilog";
            var message = logEvent.RenderMessage();
            if (logEvent.Exception != null) message += Environment.NewLine + logEvent.Exception;
            switch (logEvent.Level)
            {
                case LogEventLevel.Verbose: global::Android.Util.Log.Verbose(tag, message); break;
                case LogEventLevel.Debug: global::Android.Util.Log.Debug(tag, message); break;
                case LogEventLevel.Information: global::Android.Util.Log.Info(tag, message); break;
                case LogEventLevel.Warning: global::Android.Util.Log.Warn(tag, message); break;
                default: global::Android.Util.Log.Error(tag, message); break;
            }
        }
    }
}
