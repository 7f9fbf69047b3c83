/*
 * A feedback record stored as a LINQ to SQL table row and serialized through DataContract under
 * the member names context, self and time. Setters raise PropertyChanging before a real change and
 * PropertyChanged after it, and LINQ to SQL uses these events to track edits. Equality and hashing
 * go by Id, while ordering goes by SaveTime.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;
using System.Data.Linq;

namespace Elnodor.LBS.FeedBack
{
    /// <summary>
    /// FeedBack 一条记录
    /// </summary>
    [DataContract]
    [Table]
    public class FeedBackItem : INotifyPropertyChanging, INotifyPropertyChanged, IComparable<FeedBackItem>, IEquatable<FeedBackItem>
    {
        /// <summary>
        /// Id has no DataMember, so the serialized form omits it; the database assigns its value on
        /// insert.
        /// </summary>
        private int m_id;
        [Column(IsPrimaryKey = true, IsDbGenerated = true, DbType = "INT NOT NULL Identity")]
        public int Id
        {
            get { return m_id; }
            set
            {
                // Setting the same value raises no events, so the record is not marked as changed.
                if (m_id != value)
                {
                    OnPropertyChanging("Id");
                    m_id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        string m_content;
        [Column]
        [DataMember(Name = "context")]
        public string Content
        {
            get { return m_content; }
            set
            {
                if (m_content != value)
                {
                    OnPropertyChanging("Content");
                    m_content = value;
                    OnPropertyChanged("Content");
                }
            }
        }

        
        private bool m_isSelf;
        [Column]
        [DataMember(Name = "self")]
        public bool IsSelf
        {
            get { return m_isSelf; }
            set
            {
                if (m_isSelf != value)
                {
                    OnPropertyChanging("IsSelf");
                    m_isSelf = value;
                    OnPropertyChanged("IsSelf");
                }
            }
        }



        /// <summary>
        /// A plain double; CompareTo orders records by this number, smallest first.
        /// </summary>
        private double m_saveTime;
        [Column]
        [DataMember(Name = "time")]
        public double SaveTime
        {
            get { return m_saveTime; }
            set
            {
                if (m_saveTime != value)
                {
                    OnPropertyChanging("SaveTime");
                    m_saveTime = value;
                    OnPropertyChanged("SaveTime");
                }
            }
        }

        

        #region 属性改变

        #region INotifyPropertyChanging

        public event PropertyChangingEventHandler PropertyChanging;

        private void OnPropertyChanging(string property)
        {
            if (PropertyChanging != null)
            {
                PropertyChanging(this, new PropertyChangingEventArgs(property));
            }
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        #endregion

        #endregion



        #region IEquatable, IComparable

        /// <summary>
        /// Hash and Equals both use only Id, so two records with the same Id count as the same key
        /// even if their content differs; records not yet inserted all have Id 0 and collide.
        /// </summary>
        public override int GetHashCode()
        {
            return Id;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as FeedBackItem);
        }

        public bool Equals(FeedBackItem other)
        {
            if (other == null)
                return false;
            return Id == other.Id;
        }

        /// <summary>
        /// Sorts ascending by SaveTime: 5 against 7 gives -1, and equal times give 0. If either
        /// time is NaN, both tests fail and the result is 1.
        /// </summary>
        public int CompareTo(FeedBackItem other)
        {
            //按保存时间进行排序
            if (this.SaveTime < other.SaveTime)
            {
                return -1;
            }
            else if (this.SaveTime == other.SaveTime)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        #endregion
    }
}
