using MvvmCross.ViewModels;

namespace DjNameGenerator.Model.Common {
    /// <summary>
    /// Row item for the settings list; Setting tells the handler which entry was chosen.
    /// </summary>
    public class SettingsModel : MvxViewModel {
        public SettingsModel(string title, string icon, Setting setting) {
            Title = title;
            Icon = icon;
            Setting = setting;
        }

        public string Title { get; set; }
        
        public string Icon { get; set; }

        public Setting Setting { get; set; }
    }
}
