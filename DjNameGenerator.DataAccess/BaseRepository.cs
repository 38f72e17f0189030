/*
 * Holds one async SQLite connection that derived repositories share for their queries.
 */
using SQLite;

namespace DjNameGenerator.DataAccess
{
    public class BaseRepository
    {
        protected SQLiteAsyncConnection Connection { get; set; }

        public BaseRepository(SQLiteAsyncConnection connection)
        {
            Connection = connection;
        }
    }
}
