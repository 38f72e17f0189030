namespace DjNameGenerator.Model {
    /// <summary>
    /// A generated name with an optional font; a null Font means no decorative font.
    /// </summary>
    public class NameModel {
        public NameModel(string name, Font? font) {
            Name = name;
            Font = font;
        }

        public string Name { get; set; }

        public Font? Font { get; set; }

        public override string ToString() {
            return Name;
        }
    }
}
