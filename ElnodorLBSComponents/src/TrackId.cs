/*
 * Identifies a saved track by time ticks and distance, and converts it to and from a dot-separated
 * file name that also carries its name and point count.
 */
using Microsoft.Phone.Controls;
using Elnodor.WindowsPhone.Constant;
using Elnodor.WindowsPhone.IO;
using System;
using System.IO.IsolatedStorage;

namespace Elnodor.LBS.Components
{
    /// <summary>
    /// Special id for tracks.
    /// </summary>
    internal class TrackId : IEquatable<TrackId>, IComparable<TrackId>
    {
        public TrackId(long ticks, int dis, string name = "足迹")
        {
            this.Name = name;
            this.DateTimeTicks = ticks;
            this.Distance = dis;
        }

        public string Name { get; internal set; }

        public long DateTimeTicks { get; private set; }

        public int Distance { get; set; }

        public int Count { get; set; }

        /// <summary>
        /// For example, name "a", ticks 100, distance 50 and count 3 give "a.100.50.3.navtrack".
        /// </summary>
        public string ToFileName()
        {
            return string.Format("{0}.{1}.{2}.{3}.{4}", Name, DateTimeTicks.ToString(), Distance.ToString(), Count.ToString(), "navtrack");
        }

        public static TrackId FromFileName(string fileName)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                var arr = fileName.Split('.');
                // Exactly five parts are required, so a name containing a dot yields null;
                // non-numeric parts make Parse throw.
                if (arr.Length == 5)
                {
                    var id = new TrackId(long.Parse(arr[1]), int.Parse(arr[2]), arr[0]) { Count = int.Parse(arr[3]) };
                    return id;
                }
            }
            return null;
        }

        public override int GetHashCode()
        {
            // A zero distance falls back to the ticks hash to avoid dividing by zero; otherwise
            // ticks 100 and distance 50, for example, hash to 2.
            if (Distance == 0)
            {
                return DateTimeTicks.GetHashCode();
            }
            return (int)(DateTimeTicks / Distance);
        }

        public bool Equals(TrackId other)
        {
            // Name and Count are ignored, matching the fields GetHashCode uses.
            return (other.DateTimeTicks == this.DateTimeTicks && other.Distance == this.Distance);
        }

        public int CompareTo(TrackId other)
        {
            // Orders by ticks first, then by the sign of the distance difference.
            int timeToCompare = 0;
            timeToCompare = this.DateTimeTicks.CompareTo(other.DateTimeTicks);
            if (timeToCompare != 0)
            {
                return timeToCompare;
            }

            int disToCompare = 0;
            disToCompare = (int)(this.Distance - other.Distance);
            if (disToCompare != 0)
            {
                return disToCompare;
            }

            return 0;
        }
    }
}
