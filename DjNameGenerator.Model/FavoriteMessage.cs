using MvvmCross.Plugin.Messenger;

namespace DjNameGenerator.Model {
    /// <summary>
    /// Published so listeners reload the favourites list; carries only the sender.
    /// </summary>
    public class RefreshFavoritesMessage : MvxMessage {
        public RefreshFavoritesMessage(object sender) : base(sender) { }
    }

    /// <summary>
    /// The sender is the FavoriteModel to remove.
    /// </summary>
    public class RemoveFromFavoritesMessage : MvxMessage {
        public RemoveFromFavoritesMessage(object sender) : base(sender) { }
    }
}
