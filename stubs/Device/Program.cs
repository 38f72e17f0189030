// Stand-in for the phone: makes the app's data folder, creates the [Application] class and starts the
// launcher activity, then reads one command a line from standard input and, once the app is idle,
// prints the screen. The device log goes to standard error.
using System.Reflection;
using Acr.UserDialogs;
using Android.App;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.Activity;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Navigation;
using Google.Android.Material.Snackbar;

if (args.Contains("--clear") && Directory.Exists(AndroidHost.DataFolder)) Directory.Delete(AndroidHost.DataFolder, true);
Directory.CreateDirectory(AndroidHost.FilesFolder);
// As on Android, the app's home is its files folder.
Environment.SetEnvironmentVariable("HOME", AndroidHost.FilesFolder);

var types = Assembly.Load("DjNameGenerator.Droid").GetTypes();
AndroidHost.Start(types.Single(t => t.GetCustomAttribute<ApplicationAttribute>() != null),
    types.Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));
AndroidHost.WaitIdle();
AndroidHost.Run(Screen.Print);

for (string line; (line = Console.ReadLine()) != null;)
{
    if (string.IsNullOrWhiteSpace(line)) continue;
    Console.WriteLine("> " + line);
    AndroidHost.Run(() =>
    {
        var error = Commands.Execute(line.Trim());
        if (error != null) Console.WriteLine("error: " + error);
    });
    AndroidHost.WaitIdle();
    AndroidHost.Run(Screen.Print);
}
AndroidHost.Stop();

static class Commands
{
    /// <summary>Runs one command on the UI thread; returns what went wrong, or null.</summary>
    public static string Execute(string line)
    {
        var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        var argument = line.Contains(' ') ? line[(line.IndexOf(' ') + 1)..] : null;
        var top = AndroidHost.Top;
        // A dialog is modal: the screen under it takes no touches.
        if (words[0] is "tap" or "type" or "menu" or "search" && AndroidHost.Dialogs.Any(d => d.Context == top)) return "a dialog is open";
        switch (words[0])
        {
            case "tap" when words.Length >= 2 && int.TryParse(words.ElementAtOrDefault(2)?.Split(' ')[0], out var n):
                if (Find(words[1]) is not ViewGroup list) return "no list " + words[1];
                if (list is ViewPager pager) { pager.SetCurrentItem(n - 1, true); return null; }
                if (n < 1 || n > list.ChildCount) return $"no item {n}";
                var item = list.GetChildAt(n - 1);
                var inner = words[2].Split(' ').ElementAtOrDefault(1);
                var target = inner == null ? item : item.FindViewById(Id(inner));
                if (target == null) return "no view " + inner;
                target.Tap();
                return null;
            case "tap" when words.Length == 2:
                if (Find(words[1]) is not View view) return "no view " + words[1];
                view.Tap();
                return null;
            case "type" when words.Length == 3:
                if (Find(words[1]) is not TextView field) return "no field " + words[1];
                field.Text = words[2];
                return null;
            case "menu" when words.Length == 2:
                var id = words[1] == "home" ? Android.Resource.Id.Home : Id(words[1]);
                var navigation = Visible(top?.ContentView).OfType<NavigationBarView>().FirstOrDefault(b => b.Menu.FindItem(id) != null);
                if (navigation != null) { navigation.Select(navigation.Menu.FindItem(id)); return null; }
                var menuItem = (top as ComponentActivity)?.OptionsMenu.FindItem(id) ?? (id == Android.Resource.Id.Home ? new MenuItem { ItemId = id } : null);
                if (menuItem == null) return "no menu item " + words[1];
                ((ComponentActivity)top).SelectOptionsItem(menuItem);
                return null;
            case "search":
                var search = (top as ComponentActivity)?.OptionsMenu.Items.Select(i => i.ActionView).OfType<SearchView>().FirstOrDefault();
                if (search == null) return "no search field";
                search.SetQuery(argument ?? "", false);
                return null;
            case "dialog" when argument != null:
                if (AndroidHost.Dialogs.LastOrDefault(d => d.Context == top) is not AlertDialog dialog) return "no dialog";
                if (int.TryParse(argument, out var choice))
                {
                    if (choice < 1 || choice > dialog.Items.Length) return $"no item {choice}";
                    dialog.Choose(choice - 1);
                    return null;
                }
                var button = dialog.Buttons.FirstOrDefault(b => string.Equals(b.Text, argument, StringComparison.OrdinalIgnoreCase));
                if (button == null) return "no button " + argument;
                dialog.Press(button);
                return null;
            case "snackbar":
                if (AndroidHost.Snackbar is not Snackbar { IsShown: true } snackbar) return "no snackbar";
                snackbar.PressAction();
                return null;
            case "back":
                AndroidHost.Back();
                return null;
            case "network" when argument is "on" or "off":
                AndroidHost.NetworkOn = argument == "on";
                return null;
            case "screen":
                return null;
        }
        return "unknown command: " + line;
    }

    static int Id(string name) => AndroidHost.GetId("id", name);

    static View Find(string name) => Visible(AndroidHost.Top?.ContentView).FirstOrDefault(v => v.Id == Id(name) && v.Id != 0);

    public static IEnumerable<View> Visible(View view) =>
        view == null || view.Visibility != ViewStates.Visible ? Enumerable.Empty<View>() : new[] { view }.Concat(view.Children.SelectMany(Visible));
}

static class Screen
{
    public static void Print()
    {
        var top = AndroidHost.Top;
        if (top != null)
        {
            Console.WriteLine($"[{top.GetType().Name}]" + ((top as AppCompatActivity)?.SupportToolbar?.Title is string title ? $" title: {title}" : ""));
            if (top is ComponentActivity { OptionsMenu.Items.Count: > 0 } menuOwner)
                Console.WriteLine("  menu: " + string.Join(" ", menuOwner.OptionsMenu.Items.Select(i => Name(i.ItemId))));
            PrintView(top.ContentView, 1, null);
            foreach (var dialog in AndroidHost.Dialogs.Where(d => d.Context == top).OfType<AlertDialog>())
            {
                Console.WriteLine($"  dialog: {dialog.Title}" + (string.IsNullOrWhiteSpace(dialog.Message) ? "" : $" | {dialog.Message.Trim()}"));
                for (var i = 0; i < dialog.Items.Length; i++)
                    Console.WriteLine($"    {i + 1}. [{(dialog.CheckedItems[i] ? "x" : " ")}] {dialog.Items[i]}");
                Console.WriteLine("    buttons: " + string.Join(", ", dialog.Buttons.Select(b => b.Text)));
            }
        }
        if (AndroidHost.Snackbar is Snackbar { IsShown: true } snackbar)
            Console.WriteLine($"  snackbar: {snackbar.Text}" + (snackbar.ActionView.Visibility == ViewStates.Visible ? $" [{snackbar.ActionView.Text}]" : ""));
        if (UserDialogs.Instance.LoadingTitle != null) Console.WriteLine("  loading: " + UserDialogs.Instance.LoadingTitle);
        if (AndroidHost.ClipboardText != null) Console.WriteLine("  clipboard: " + AndroidHost.ClipboardText);
        foreach (var e in AndroidHost.Events) Console.WriteLine("  " + e);
        AndroidHost.Events.Clear();
        // A blank line ends each screen.
        Console.WriteLine();
        Console.Out.Flush();
    }

    static string Name(int id) => AndroidHost.GetName(id).Name ?? id.ToString();

    /// <summary>A visible view a line, indented by depth; list items are numbered.</summary>
    static void PrintView(View view, int depth, int? number)
    {
        if (view == null || view.Visibility != ViewStates.Visible) return;
        var parts = new List<string>();
        if (number != null) parts.Add($"{number}.");
        if (view.Id != 0) parts.Add("#" + Name(view.Id));
        parts.Add(view.GetType().Name);
        if (view is CompoundButton button) parts.Add(button.Checked ? "[x]" : "[ ]");
        if (view is TextView { Text: { Length: > 0 } text }) parts.Add($"\"{text}\"");
        if (view is TextView { Typeface: not null } typed) parts.Add("font=" + typed.Typeface.Name);
        if (view is ImageView { ImageResource: not 0 } image) parts.Add("image=" + Name(image.ImageResource));
        if (view is Toolbar { Title: not null } toolbar) parts.Add($"\"{toolbar.Title}\"");
        if (view is WebView { Url: not null } web) parts.Add("url=" + web.Url);
        if (view is NavigationBarView navigation)
            parts.Add(string.Join(" ", navigation.Menu.Items.Select(i => Name(i.ItemId) + (i.IsChecked ? "*" : ""))));
        if (view.Id != 0 || parts.Count > 1 || number != null) Console.WriteLine(new string(' ', depth * 2) + string.Join(" ", parts));
        var numbered = view is AndroidX.RecyclerView.Widget.RecyclerView or RadioGroup;
        var i = 0;
        foreach (var child in view.Children) PrintView(child, depth + 1, numbered ? ++i : null);
    }
}
