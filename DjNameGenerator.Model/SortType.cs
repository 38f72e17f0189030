namespace DjNameGenerator.Model {
    /// <summary>
    /// Orders favourites by name or by saved date, ascending or descending.
    /// </summary>
    public enum SortType {
        NameAscending,

        NameDescending,

        DateAscending,

        DateDescending
    }
}
