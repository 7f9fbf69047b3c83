/*
 * Stores browsing history as LINQ to SQL rows and groups them for display. Each HistoryItem
 * property maps to a column and raises PropertyChanging before and PropertyChanged after a real
 * change, which LINQ to SQL and bound views can listen to. Items are equal when their Id matches,
 * and they sort newest first by HistoryTime. HistoryInCategory is an observable list of items
 * under one string Key.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.Collections.ObjectModel;

namespace Elnodor.LBS.History
{
    /// <summary>
    /// Groups history items under one Key string; the constructor argument, named time, becomes
    /// that Key.
    /// </summary>
    public class HistoryInCategory : ObservableCollection<HistoryItem>
    {
        public HistoryInCategory(string time)
        {
            Key = time;
        }

        public string Key { get; set; }

    }
    [Table]
    public class HistoryItem : INotifyPropertyChanging, INotifyPropertyChanged, IComparable<HistoryItem>, IEquatable<HistoryItem>
    {
        //Define the Id table Column property
        private int m_id;

        /// <summary>
        /// The database assigns Id on insert, so items not yet saved keep the default 0, and Equals
        /// and GetHashCode treat all of them as the same item.
        /// </summary>
        [Column(IsDbGenerated = true, IsPrimaryKey = true, DbType = "INT NOT NULL Identity")]
        public int Id
        {
            get
            {
                return m_id;
            }
            set
            {
                // This setter and all the other property setters notify, with the property's name,
                // only when the value really differs, so assigning the same value raises no
                // events.
                if (m_id != value)
                {
                    OnPropertyChanging("Id");
                    m_id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        //Define the Address Table Column Property
        private string m_address = default(string);
        [Column]
        public string Address
        {
            get
            {
                return m_address;
            }
            set
            {
                if (m_address != value)
                {
                    OnPropertyChanging("Address");
                    m_address = value;
                    OnPropertyChanged("Address");
                }
            }
        }

        //Define the TelephoneNo Table Column Property
        private string m_strTelephoneNo = default(string);
        [Column]
        public string TelephoneNo
        {
            get
            {
                return m_strTelephoneNo;
            }
            set
            {
                if (m_strTelephoneNo != value)
                {
                    OnPropertyChanging("TelephoneNo");
                    m_strTelephoneNo = value;
                    OnPropertyChanged("TelephoneNo");
                }
            }
        }

        //Define the Name Table Column Property
        private string m_name = default(string);
        [Column]
        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                if (m_name != value)
                {
                    OnPropertyChanging("Name");
                    m_name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        //Define the Longitude Table Column Property
        private int m_historyLong = 0;
        [Column]
        public int Longitude
        {
            get
            {
                return m_historyLong;
            }
            set
            {
                if (m_historyLong != value)
                {
                    OnPropertyChanging("Longitude");
                    m_historyLong = value;
                    OnPropertyChanged("Longitude");
                }
            }
        }

        //Define the Latitude Table Column Property
        private int m_historyLat = 0;
        [Column]
        public int Latitude
        {
            get
            {
                return m_historyLat;
            }
            set
            {
                if (m_historyLat != value)
                {
                    OnPropertyChanging("Latitude");
                    m_historyLat = value;
                    OnPropertyChanged("Latitude");
                }
            }
        }

        //Define the Time Table Column Property
        private DateTime m_historyTime = default(DateTime);
        [Column]
        public DateTime HistoryTime
        {
            get
            {
                return m_historyTime;
            }
            set
            {
                if (m_historyTime != value)
                {
                    OnPropertyChanging("HistoryTime");
                    m_historyTime = value;
                    OnPropertyChanged("HistoryTime");
                }
            }
        }

        #region INotifyPropertyChanging Members

        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// The null check is needed because an event with no subscribers has no delegate to call.
        /// </summary>
        private void OnPropertyChanging(string property)
        {
            if (null != PropertyChanging)
            {
                PropertyChanging(this, new PropertyChangingEventArgs(property));
            }
        }


        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string property)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        #endregion

        #region IEquatable<HistoryItem> Members

        public bool Equals(HistoryItem other)
        {
            if (other == null)
            {
                return false;
            }
            // Identity is the Id alone: two items with the same Id but different names or times
            // are equal, and a null other is never equal.
            return Id == other.Id;
        }

        public override int GetHashCode()
        {
            // Returns Id itself, so equal items always hash alike, as Equals requires.
            return Id;
        }

        public override bool Equals(object obj)
        {
            // A null argument, or one that is not a HistoryItem, becomes null through as, and
            // Equals(HistoryItem) returns false for it.
            var item = obj as HistoryItem;
            return Equals(item);
        }

        #endregion

        #region IComparable<HistoryItem> 成员

        /// <summary>
        /// Sorts newest first: a later HistoryTime returns -1, equal times 0, an earlier one 1.
        /// Example: 10:00 against 09:00 gives -1, so the 10:00 item comes first in an ascending
        /// sort. A null other throws when its HistoryTime is read.
        /// </summary>
        public int CompareTo(HistoryItem other)
        {
            if (DateTime.Compare(HistoryTime, other.HistoryTime) > 0)
            {
                return -1;
            }
            if (DateTime.Compare(HistoryTime, other.HistoryTime) == 0)
            {
                return 0;
            }
            return 1;
        }

        #endregion
    }
}
