/*
 * View model for the pack-away page that reuses the base behaviour for a favorite item and changes
 * only how the page returns. It hands the item back through shared navigation state and then goes
 * back.
 */
using System.Windows;
using Rendarix.View.Common;
using Elnodor.LBS.Favorites;
using System.Windows.Navigation;

namespace Rendarix.View.ValdeVex
{
    public class PackAwayPageViewModel : PackAwayPageViewModelBase
    {
        /// <summary>
        /// Holds the three components as settable properties, which must be set before Create,
        /// because Create passes them unchanged to the constructor.
        /// </summary>
        public class PackAwayPageViewModelCreator : ICreator
        {
            public PackAwayPageViewModelCreator()
            {
            }

            public FavoriteItem FavoriteItem { get; set; }
            public FavoriteComponent FavoriteComponent { get; set; }
            public FavoriteGroupComponent FavoriteGroupComponent { get; set; }
            public PackAwayPageViewModelBase Create()
            {
                return new PackAwayPageViewModel(FavoriteItem, FavoriteComponent, FavoriteGroupComponent);
            }
        }

        public PackAwayPageViewModel(FavoriteItem favoriteItem, FavoriteComponent favoriteComponent, FavoriteGroupComponent favoriteGroupComponent)
            : base(favoriteItem, favoriteComponent, favoriteGroupComponent)
        {
        }

        public override void NavigationBack(NavigationService navigationService, FavoriteItem favoriteItem)
        {
            NavigationParameter.FavoriteItem = favoriteItem;
            navigationService.GoBack();
        }
    }
}
