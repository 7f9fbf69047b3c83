/*
 * Maps a favorites group to a LINQ to SQL table with an identity key and a name column, and raises
 * change notifications so the data context can track edits. Each setter raises PropertyChanging
 * before the write and PropertyChanged after it. A setter does nothing when the new value equals
 * the old one.
 */
using System.ComponentModel;

using System.Data.Linq.Mapping;

namespace Elnodor.LBS.Favorites
{
    [Table]
    public class FavoriteGroupItem : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// The database assigns this value on insert; it is the table's primary key, so code should
        /// not set it for new rows.
        /// </summary>
        [Column(IsDbGenerated=true,IsPrimaryKey=true,DbType="INT NOT NULL Identity")]
        public int ID
        {
            get { return m_id; }
            set
            {
                if (m_id != value)
                {
                    OnPropertyChanging("ID");
                    m_id = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        private int m_id;

        [Column]
        public string GroupName
        {
            get { return m_groupName; }
            set
            {
                // String comparison here is by value, so assigning an equal name raises no events
                // and marks nothing as changed.
                if (m_groupName != value)
                {
                    OnPropertyChanging("GroupName");
                    m_groupName = value;
                    OnPropertyChanged("GroupName");
                }
            }
        }
        private string m_groupName;


		#region Implementation of INotifyPropertyChanged

		/// <summary>
		/// Fired when this object data is changed
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		public void OnPropertyChanged(string property)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(property));
		}

		#endregion

		#region Implementation of INotifyPropertyChanging

		/// <summary>
		/// Fired when the object data is changing
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;

		public void OnPropertyChanging(string property)
		{
			if (PropertyChanging != null)
				PropertyChanging(this, new PropertyChangingEventArgs(property));
		}

		#endregion
    }
}
