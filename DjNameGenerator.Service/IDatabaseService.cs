/*
 * Exposes an async SQLite connection through which callers run database work.
 */
using SQLite;

namespace DjNameGenerator.Service
{
    public interface IDatabaseService
    {
        SQLiteAsyncConnection Connection { get; }
    }
}
