/*
 * Adapts a FavoriteItem into a CuspLocationBase by passing its longitude and latitude to the base;
 * it is always enabled and takes its display name from the item's Content.
 */
using System.Windows;

namespace Elnodor.LBS.Favorites
{
    public class FavoriteCuspLocation : CuspLocationBase
    {
        public FavoriteCuspLocation(FavoriteItem poi)
            : base(poi.Longitude, poi.Latitude)
        {
            FavoriteItem = poi;
        }

        public FavoriteItem FavoriteItem { get; private set; }

        public override bool Enabled
        {
            get { return true; }
        }

        public override string Name
        {
            get { return FavoriteItem.Content; }
        }
    }
}
