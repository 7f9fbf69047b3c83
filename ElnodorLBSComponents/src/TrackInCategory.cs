/*
 * Observable list of TrackItem entries grouped under one string key taken from the constructor.
 */
namespace Elnodor.LBS.Components
{
    using System.Collections.ObjectModel;

    public class TrackInCategory : ObservableCollection<TrackItem>
    {
        public TrackInCategory(string time)
        {
            this.Key = time;
        }

        public string Key { get; set; }
    }
}
