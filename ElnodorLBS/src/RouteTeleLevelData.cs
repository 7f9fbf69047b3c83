/*
 * Holds RouteTeleLink lists under integer keys in a public dictionary that starts empty.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;


namespace Elnodor.LBS
{
    public class RouteTeleLevelData
    {
        public Dictionary<int, List<RouteTeleLink>> Links = new Dictionary<int, List<RouteTeleLink>>();
        public RouteTeleLevelData()
        {

        }
    }
   
}
