using MvvmCross.Plugin.Messenger;

namespace DjNameGenerator.Model {
    /// <summary>
    /// Listeners read the name from the sender, which is the FavoriteModel whose command fired.
    /// </summary>
    public class CopyNameMessage : MvxMessage {
        public CopyNameMessage(object sender) : base(sender) { }
    }

    public class ReloadDataMessage : MvxMessage {
        public ReloadDataMessage(object sender) : base(sender) { }
    }

    public class EditFavoriteItemMessage : MvxMessage {
        public EditFavoriteItemMessage(object sender) : base(sender) { }
    }
}
