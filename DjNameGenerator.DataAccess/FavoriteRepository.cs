/*
 * Stores favorites through the inherited SQLite connection, mapping each operation to a table
 * query or to an insert, update or delete by key.
 */
using DjNameGenerator.Model;
using SQLite;

namespace DjNameGenerator.DataAccess
{
    public class FavoriteRepository : BaseRepository, IFavoriteRepository
    {
        public FavoriteRepository(SQLiteAsyncConnection connection) : base(connection)
        {

        }

        #region Interface beadott metódusok
        public async Task<FavoriteEntity> Get(string name)
        {
            // Returns the first row whose Name matches, or null when none does.
            return await Connection.Table<FavoriteEntity>().FirstOrDefaultAsync(x => x.Name == name);
        }

        public async Task<List<FavoriteEntity>> GetAll()
        {
            return await Connection.Table<FavoriteEntity>().ToListAsync();
        }

        public async Task<bool> Add(FavoriteEntity favorite)
        {
            // Here and in Update and Delete, the call returns the affected row count, so zero rows
            // maps to false.
            return await Connection.InsertAsync(favorite) != 0;
        }

        public async Task<bool> Update(FavoriteEntity favorite)
        {
            return await Connection.UpdateAsync(favorite) != 0;
        }

        public async Task<bool> Delete(int id)
        {
            return await Connection.DeleteAsync<FavoriteEntity>(id) != 0;
        }
        #endregion
    }
}
