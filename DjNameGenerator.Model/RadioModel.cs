using MvvmCross.ViewModels;

namespace DjNameGenerator.Model {
    /// <summary>
    /// Derives from MvxViewModel so changes to IsSelected notify bound views; other properties
    /// raise no change notification.
    /// </summary>
    public class RadioModel : MvxViewModel {
        private bool _isSelected;


        public RadioModel() { }

        public RadioModel(string name, int value, bool isSelected = false) {
            Name = name;
            Value = value;
            IsSelected = isSelected;
        }

        /// <summary>
        /// Only one of Value or StringValue is set per instance, depending on which constructor was
        /// used.
        /// </summary>
        public RadioModel(string name, string value, bool isSelected = false) {
            Name = name;
            StringValue = value;
            IsSelected = isSelected;
        }

        public string Name { get; set; }

        public int Value { get; set; }

        public string StringValue { get; set; }

        public bool IsSelected {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public override string ToString() {
            return Name;
        }
    }
}
