/*
 * A track coordinate stored as integers and serialized to JSON under the short member names J and
 * L.
 */
using Microsoft.Xna.Framework;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Windows;



namespace Elnodor.LBS.Components
{
    [DataContract]
    public class TrackPoint
    {
        [DataMember(Name = "J")]
        public int Longitude;

        [DataMember(Name = "L")]
        public int Latitude;

        public static float CalculateDistance(TrackPoint a, TrackPoint b)
        {
            // Planar distance in coordinate units; a pure longitude difference of 3 gives 3.0.
            double x1 = (double)a.Longitude - b.Longitude;
            double y1 = (a.Latitude - b.Latitude) * 1.300952202260894;
            return (float)Math.Sqrt(x1 * x1 + y1 * y1);
        }
    }
}
