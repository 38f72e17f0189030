using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace DjNameGenerator.Model {
    /// <summary>
    /// Row item for the favourites list; commands only publish messages and leave the action to
    /// subscribers.
    /// </summary>
    public class FavoriteModel : MvxViewModel {
        #region Ctor

        public FavoriteModel(IMvxMessenger messenger, FavoriteEntity entity) {
            _messenger = messenger;
            // Keeps the entity so subscribers can update or delete the stored row from the sender.
            Entity = entity;
            Name = entity.Name;
            Font = entity.Font;
        }

        #endregion

        #region Private Field

        private readonly IMvxMessenger _messenger;
        private IMvxCommand _copyCommand;
        private IMvxCommand _deleteCommand;
        private IMvxCommand _editCommand;

        #endregion

        #region Public Props

        public FavoriteEntity Entity { get; set; }

        public string Name { get; set; }

        public Font? Font { get; set; }

        #endregion
       
        #region Public Command

        public IMvxCommand CopyCommand => _copyCommand ?? (
            _copyCommand = new MvxCommand(() => {
                _messenger.Publish(new CopyNameMessage(this));
            }));
        
        /// <summary>
        /// Each command is created once on first access and then reused.
        /// </summary>
        public IMvxCommand DeleteCommand => _deleteCommand ?? (
            _deleteCommand = new MvxCommand(() => {
                _messenger.Publish(new RemoveFromFavoritesMessage(this));
            }));
        
        public IMvxCommand EditCommand => _editCommand ?? (
            _editCommand = new MvxCommand(() => {
                _messenger.Publish(new EditFavoriteItemMessage(this));
            }));

        #endregion
    }
}
