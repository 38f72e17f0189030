/*
 * Declares favorite lookup by name, listing, and add, update and delete operations whose booleans
 * report success.
 */
using DjNameGenerator.Model;

namespace DjNameGenerator.DataAccess
{
    public interface IFavoriteRepository
    {
        Task<FavoriteEntity> Get(string name);
        Task<List<FavoriteEntity>> GetAll();
        Task<bool> Add(FavoriteEntity favorite);
        Task<bool> Update(FavoriteEntity favorite);
        Task<bool> Delete(int id);
    }
}
