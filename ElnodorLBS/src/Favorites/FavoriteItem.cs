/*
 * Holds one saved favourite place as a row of a LINQ to SQL table, with its text, phone, position,
 * time and group columns. Every property setter skips equal values, raises PropertyChanging before
 * it stores the new value and PropertyChanged after it. That lets a DataContext track changes and
 * lets bound UI refresh. Both events keep their handler lists in private delegate fields, updated
 * without locks. Equality and hashing look at Id alone.
 */
using System;
using System.Data.Linq.Mapping;
using System.ComponentModel;


namespace Elnodor.LBS.Favorites
{
    /// <summary>
    /// The class name is used as the table name, and each [Column] property becomes a column of the
    /// same name.
    /// </summary>
    [Table]
    public class FavoriteItem : INotifyPropertyChanging, INotifyPropertyChanged, IEquatable<FavoriteItem>
    {
        private int m_id;

        /// <summary>
        /// The database fills the identity key on insert. Until then Id keeps its default of 0.
        /// </summary>
        [Column(IsPrimaryKey = true, DbType = "INT NOT NULL Identity",IsDbGenerated=true)]
        public int Id
        {
            get
            {
                return m_id;
            }
            set
            {
                // Equal values raise no events, so a rewrite of the same value neither marks the
                // row dirty nor refreshes bindings. The setters below all follow this pattern.
                if (m_id != value)
                {
                    // Changing must fire while the old value is still stored, so a change tracker
                    // that listens can record the original before it is overwritten.
                    this.OnPropertyChanging("Id");
                    m_id = value;
                    this.OnPropertyChanged("Id");
                }
            }
        }


        private string m_content;
        [Column]
        public string Content
        {
            get
            {
                return m_content;
            }
            set
            {
                if (m_content != value)
                {
                    this.OnPropertyChanging("Content");
                    m_content = value;
                    this.OnPropertyChanged("Content");
                }
            }
        }

        private string m_address;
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
                    this.OnPropertyChanging("Address");
                    m_address = value;
                    this.OnPropertyChanged("Address");
                }
            }
        }

        private string m_phoneNumber;
        [Column]
        public string PhoneNumber
        {
            get
            {
                return m_phoneNumber;
            }
            set
            {
                if (m_phoneNumber != value)
                {
                    this.OnPropertyChanging("PhoneNumber");
                    m_phoneNumber = value;
                    this.OnPropertyChanged("PhoneNumber");
                }
            }
        }

        private FavoriteType m_favoriteType;
        [Column]
        public FavoriteType FavoriteType
        {
            get
            {
                return m_favoriteType;
            }
            set
            {
                if (m_favoriteType != value)
                {
                    this.OnPropertyChanging("FavoriteType");
                    m_favoriteType = value;
                    this.OnPropertyChanged("FavoriteType");
                }
            }
        }

        private string m_remark;
        [Column]
        public string Remark
        {
            get
            {
                return m_remark;
            }
            set
            {
                if (m_remark != value)
                {
                    this.OnPropertyChanging("Remark");
                    m_remark = value;
                    this.OnPropertyChanged("Remark");
                }
            }
        }

        private int m_createTime;
        [Column]
        public int CreateTime
        {
            get
            {
                return m_createTime;
            }
            set
            {
                if (m_createTime != value)
                {
                    this.OnPropertyChanging("CreateTime");
                    m_createTime = value;
                    this.OnPropertyChanged("CreateTime");
                }
            }
        }

        private int m_longitude;
        [Column]
        public int Longitude
        {
            get
            {
                return m_longitude;
            }
            set
            {
                if (m_longitude != value)
                {
                    this.OnPropertyChanging("Longitude");
                    m_longitude = value;
                    this.OnPropertyChanged("Longitude");
                }
            }
        }

        private int m_latitude;
        [Column]
        public int Latitude
        {
            get
            {
                return m_latitude;
            }
            set
            {
                if (m_latitude != value)
                {
                    this.OnPropertyChanging("Latitude");
                    m_latitude = value;
                    this.OnPropertyChanged("Latitude");
                }
            }
        }

        /// <summary>
        /// A new item with no group name given lands in the group "家".
        /// </summary>
        private string m_favoriteGroupName = "家";
        [Column]
        public string FavoriteGroupName
        {
            get
            {
                return m_favoriteGroupName;
            }
            set
            {
                if (m_favoriteGroupName != value)
                {
                    this.OnPropertyChanging("FavoriteGroupName");
                    m_favoriteGroupName = value;
                    this.OnPropertyChanged("FavoriteGroupName");
                }
            }
        }

        /// <summary>
        /// Backing delegate for the PropertyChanging event. The add and remove accessors below swap
        /// it atomically.
        /// </summary>
        private PropertyChangingEventHandler PropertyChangingEvent;
        private void OnPropertyChanging(string property)
        {
            // Copying the field into a local first means that a handler removed on another thread
            // between the null check and the call cannot leave a null delegate to invoke.
            PropertyChangingEventHandler propertyChanging = this.PropertyChangingEvent;
            if (propertyChanging != null)
            {
                propertyChanging(this, new PropertyChangingEventArgs(property));
            }
        }
        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                PropertyChangingEventHandler propertyChangingEventHandler = this.PropertyChangingEvent;
                PropertyChangingEventHandler propertyChangingEventHandler2;
                // Lock-free add: it combines the snapshot with the new handler and publishes the
                // result only if the field still holds that snapshot. If another thread changed
                // the field in between, CompareExchange returns the newer value, the loop runs
                // again on it, and neither change is lost.
                do
                {
                    propertyChangingEventHandler2 = propertyChangingEventHandler;
                    PropertyChangingEventHandler value2 = (PropertyChangingEventHandler)Delegate.Combine(propertyChangingEventHandler2, value);
                    propertyChangingEventHandler = System.Threading.Interlocked.CompareExchange<PropertyChangingEventHandler>(ref this.PropertyChangingEvent, value2, propertyChangingEventHandler2);
                }
                while (propertyChangingEventHandler != propertyChangingEventHandler2);
            }
            // Remove uses the same compare-and-retry loop, with Delegate.Remove in place of
            // Combine.
            remove
            {
                PropertyChangingEventHandler propertyChangingEventHandler = this.PropertyChangingEvent;
                PropertyChangingEventHandler propertyChangingEventHandler2;
                do
                {
                    propertyChangingEventHandler2 = propertyChangingEventHandler;
                    PropertyChangingEventHandler value2 = (PropertyChangingEventHandler)Delegate.Remove(propertyChangingEventHandler2, value);
                    propertyChangingEventHandler = System.Threading.Interlocked.CompareExchange<PropertyChangingEventHandler>(ref this.PropertyChangingEvent, value2, propertyChangingEventHandler2);
                }
                while (propertyChangingEventHandler != propertyChangingEventHandler2);
            }
        }

        /// <summary>
        /// Backing delegate for PropertyChanged, guarded the same way as PropertyChangingEvent.
        /// </summary>
        private PropertyChangedEventHandler PropertyChangedEvent;
        private void OnPropertyChanged(string property)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChangedEvent;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChangedEvent;
                PropertyChangedEventHandler propertyChangedEventHandler2;
                do
                {
                    propertyChangedEventHandler2 = propertyChangedEventHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
                    propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.PropertyChangedEvent, value2, propertyChangedEventHandler2);
                }
                while (propertyChangedEventHandler != propertyChangedEventHandler2);
            }
            remove
            {
                PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChangedEvent;
                PropertyChangedEventHandler propertyChangedEventHandler2;
                do
                {
                    propertyChangedEventHandler2 = propertyChangedEventHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
                    propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.PropertyChangedEvent, value2, propertyChangedEventHandler2);
                }
                while (propertyChangedEventHandler != propertyChangedEventHandler2);
            }
        }

        /// <summary>
        /// The hash is the Id itself, which matches Equals. Items not yet inserted all keep Id 0,
        /// so they share hash 0 and compare equal to each other.
        /// </summary>
        public override Int32 GetHashCode()
        {
            return this.Id;
        }

        /// <summary>
        /// The as-cast turns any non-FavoriteItem into null, and the typed overload maps null to
        /// false.
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            FavoriteItem f = obj as FavoriteItem;
            return Equals(f);
        }

        public Boolean Equals(FavoriteItem other)
        {
            if (other == null) { return false; }
            // Two items are equal exactly when their Ids match. No other column is compared.
            return this.Id == other.Id;
        }
    }
}
