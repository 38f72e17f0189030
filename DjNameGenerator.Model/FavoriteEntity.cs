using System;
using SQLite;

namespace DjNameGenerator.Model {
    /// <summary>
    /// Stored in the "Favorite" table; Id is assigned by SQLite on insert, so leave it zero for new
    /// rows.
    /// </summary>
    [Table("Favorite")]
    public class FavoriteEntity {
        #region Ctor

        /// <summary>
        /// Stamps UTC time, which the date sorts rely on.
        /// </summary>
        public FavoriteEntity(NameModel model) {
            Date = DateTime.UtcNow;
            Name = model.Name;
            Font = model.Font;
        }

        public FavoriteEntity() { }

        #endregion

        #region Props

        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        public string Name { get; set; }

        public Font? Font { get; set; }

        public DateTime Date { get; set; }

        #endregion
    }
}
