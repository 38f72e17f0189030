using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;

namespace DjNameGenerator.Tests.Jobs;

/// <summary>
/// The app on the stand-in device, started as a user starts it and driven as a user would: a command
/// in, the printed screen out; the device log is kept.
/// </summary>
sealed class Phone : IDisposable
{
    /// <summary>The app's data folder, which the app's settings and database live in.</summary>
    public const string Files = "/data/user/0/com.quateria.djnamegenerator/files";

    readonly Process process;
    readonly StringBuilder log = new();

    public Phone(bool clear = true)
    {
        var device = Path.Combine(AppContext.BaseDirectory, "Device.dll");
        process = Process.Start(new ProcessStartInfo("dotnet", $"\"{device}\"" + (clear ? " --clear" : ""))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true
        });
        process.ErrorDataReceived += (_, e) => { lock (log) log.AppendLine(e.Data); };
        process.BeginErrorReadLine();
        Screen = Read();
        // The test reads the app's settings through the app's own SettingsService.
        Environment.SetEnvironmentVariable("HOME", Files);
    }

    public string Screen { get; private set; }

    /// <summary>The device log so far.</summary>
    public string Log { get { lock (log) return log.ToString(); } }

    /// <summary>A first start, through the privacy screen to the main screen.</summary>
    public static Phone AtMain(params string[] beforeContinue)
    {
        var phone = new Phone();
        foreach (var command in beforeContinue.Append("tap policyCheckBox").Append("tap continueButton")) phone.Do(command);
        return phone;
    }

    public string Do(string command)
    {
        process.StandardInput.WriteLine(command);
        return Screen = Read();
    }

    /// <summary>The name on the generator's screen.</summary>
    public static string Name(string screen) => Regex.Match(screen, "#nameTextView TextView \"([^\"]*)\"").Groups[1].Value;

    string Read()
    {
        var screen = new StringBuilder();
        while (true)
        {
            var line = process.StandardOutput.ReadLineAsync();
            if (!line.Wait(30000)) throw new TimeoutException("the device printed no screen in 30 s:\n" + screen);
            if (string.IsNullOrEmpty(line.Result)) return screen.ToString();
            if (!line.Result.StartsWith("> ")) screen.AppendLine(line.Result);
        }
    }

    /// <summary>The end of input stops the app.</summary>
    public void Dispose()
    {
        process.StandardInput.Close();
        process.WaitForExit();
    }
}
