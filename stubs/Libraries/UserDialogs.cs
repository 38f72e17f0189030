// Stand-in for Acr.UserDialogs: the loading indicator only; the device screen prints LoadingTitle.
namespace Acr.UserDialogs
{
    public enum MaskType { Black, Clear, Gradient, None }

    public interface IUserDialogs
    {
        IDisposable ShowLoading(string title = null, MaskType? maskType = null);
        void HideLoading();
        /// <summary>The shown loading text, null while hidden.</summary>
        string LoadingTitle { get; }
    }

    public static class UserDialogs
    {
        private static IUserDialogs _instance;

        public static IUserDialogs Instance
        {
            get => _instance ??= new LoadingDialogs();
            set => _instance = value;
        }

        public static void Init(object application) => Instance = new LoadingDialogs();

        private sealed class LoadingDialogs : IUserDialogs
        {
            private volatile string _title;

            public string LoadingTitle => _title;

            /// <summary>
            /// The mask type is ignored and nothing is drawn; only the title is kept.
            /// </summary>
            public IDisposable ShowLoading(string title = null, MaskType? maskType = null)
            {
                _title = title ?? string.Empty;
                return new Hide(this);
            }

            public void HideLoading() => _title = null;

            private sealed class Hide(LoadingDialogs dialogs) : IDisposable
            {
                public void Dispose() => dialogs.HideLoading();
            }
        }
    }
}
