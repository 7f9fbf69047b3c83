/*
 * Extension that copies a saved favorite's address, coordinates, id, name and phone number into a
 * new POI tagged with the favorite type.
 */
namespace Rendarix.View.Common
{
    using Elnodor.LBS;
    using Elnodor.LBS.Favorites;
    using Elnodor.LBS.View;

    public static class FavoriteItemExtension
    {
        public static POI ConvertToPOI(this FavoriteItem favorite)
        {
            return new POI
            {
                PoiAddress = favorite.Address,
                PoiLong = favorite.Longitude,
                PoiLat = favorite.Latitude,
                ID = favorite.Id.ToString(),
                PoiType = POITextureTable.FavoriteString,
                PoiName = favorite.Content,
                PoiTeleNumber = favorite.PhoneNumber,
            };
        }
    }
}
