using MvvmCross.ViewModels;
using System.Drawing;

namespace DjNameGenerator.Model {
    /// <summary>
    /// Row item for the font list, greyed out when disabled.
    /// </summary>
    public class FontModel : MvxViewModel {
        private bool _isEnabled;
        public FontModel(Font font, bool isEnabled, string text) {
            Font = font;
            IsEnabled = isEnabled;
            Text = text;
        }

        public Font Font { get; set; }

        public string Text { get; set; }

        public override string ToString() {
            return Text;
        }
        #region Settings
        public bool IsEnabled {
            get => _isEnabled;
            set {
                // TextColor depends on IsEnabled, so its change must be raised here too or bound
                // text keeps the old colour.
                SetProperty(ref _isEnabled, value);
                RaisePropertyChanged(() => TextColor);
            }
        }

        public Color TextColor {
            get {
                if(!IsEnabled) return Color.Gray;
                return Color.White;
            }
        }
        #endregion
    }
}
