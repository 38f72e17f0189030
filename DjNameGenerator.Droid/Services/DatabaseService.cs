/*
 * Opens one async SQLite connection to djnames.sqlite in the app's private files directory on
 * first use of Connection, then returns that same connection.
 */
using DjNameGenerator.Service;
using MvvmCross.Base;
using SQLite;

namespace DjNameGenerator.Droid.Services
{
    public class DatabaseService : IDatabaseService
    {
        SQLiteAsyncConnection _connection = null;

        public SQLiteAsyncConnection Connection => _connection ??= new SQLiteAsyncConnection(System.IO.Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "djnames.sqlite"), true);
    }
}
