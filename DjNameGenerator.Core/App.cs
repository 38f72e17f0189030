using Acr.UserDialogs;
using DjNameGenerator.DataAccess;
using DjNameGenerator.Service;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace DjNameGenerator.Core
{
    public class App : MvxApplication
    {
        public override async void Initialize()
        {
            // Every concrete type whose name ends in "Service" is registered against its
            // interfaces and built on first resolve, so the resolve below creates the database
            // service.
            CreatableTypes()
                .EndingWith("Service")
                .AsInterfaces()
                .RegisterAsLazySingleton();

            Mvx.IoCProvider.RegisterSingleton<IUserDialogs>(() => UserDialogs.Instance);

            #region Init DataAccess

            var databaseService = Mvx.IoCProvider.Resolve<IDatabaseService>();
            // The repository shares the database service's connection, so both must point at the
            // same database.
            Mvx.IoCProvider.RegisterSingleton<IFavoriteRepository>(new FavoriteRepository(databaseService.Connection));

            // The table is created only after the repository is registered; because Initialize is
            // async void, callers are not made to wait for it.
            await databaseService.Connection.CreateTableAsync<Model.FavoriteEntity>(); 

            #endregion
        }
    }
}
