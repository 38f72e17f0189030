namespace DjNameGenerator.Model {
    /// <summary>
    /// Pairs a display label with an integer enum value so one checkbox list can serve any enum.
    /// </summary>
    public class CheckBoxModel {
        public string Name { get; set; }

        public int EnumValue { get; set; }

        public bool IsChecked { get; set; }

        public CheckBoxModel(string name, int enumValue, bool isChecked = false) {
            Name = name;
            EnumValue = enumValue;
            IsChecked = isChecked;
        }
    }
}
