/*
 * Extends Admin with a settable city list and area type; the overridden AdminAreaType simply
 * reports whatever AreaType was last set.
 */
using System.Collections.Generic;
using static Elnodor.LBS.CityCode;

namespace Rendarix.View.Common
{
    public class AdminItemForUI : Admin
    {
        public IList<City> Cities
        {
            get;
            set;
        }

        public AdminAreaType AreaType
        {
            get;
            set;
        }

        public override AdminAreaType AdminAreaType
        {
            get
            {
                return AreaType;
            }
        }
    }
}
