/*
 * Maps one stored input entry to a LINQ to SQL table with a database-generated key, a type column
 * and a text column. Each setter ignores unchanged values and otherwise raises PropertyChanging
 * before the write and PropertyChanged after it, which is how a data context learns what to
 * update. Equality and hashing depend on Id alone, so unsaved items that still hold the default Id
 * of 0 compare equal.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Elnodor.LBS.Components
{
    //dataContent 객체처럼 사용함.
    [Table()]
    public class InputItem : INotifyPropertyChanging, INotifyPropertyChanged, IEquatable<InputItem>
    {
        //PK용 Column이 IsDbGenerated = true이면 Identity 컬럼.
        [Column(IsDbGenerated = true, IsPrimaryKey = true, DbType = "INT NOT NULL Identity")]
        internal int Id
        {
            get
            {
                return m_id;
            }
            set
            {
                // Id is assigned by the database on insert because the column is an identity
                // column, so code normally reads it rather than sets it.
                if (this.m_id != value)
                {
                    // Changing is raised while the old value is still in place, so listeners can
                    // capture it before the write.
                    this.OnPropertyChanging("Id");
                    this.m_id = value;
                    this.OnPropertyChanged("Id");
                }
            }
        }

        [Column]
        public InputType InputType
        {
            get
            {
                return m_type;
            }
            set
            {
                if (this.m_type != value)
                {
                    this.OnPropertyChanging("InputType");
                    this.m_type = value;
                    this.OnPropertyChanged("InputType");
                }
            }
        }

        [Column]
        public string Text
        {
            get
            {
                return m_strText;
            }
            set
            {
                if (this.m_strText != value)
                {
                    this.OnPropertyChanging("Text");
                    this.m_strText = value;
                    this.OnPropertyChanged("Text");
                }
            }
        }

        #region Backing Fields

        private int m_id;

        private InputType m_type;

        private string m_strText;

        #endregion

        /// <summary>
        /// The hash is the Id, matching Equals, so an item's hash changes once the database assigns
        /// its key on insert.
        /// </summary>
        public override int GetHashCode()
        {
            return Id;
        }

        #region INotifyPropertyChanging Members

        public event PropertyChangingEventHandler PropertyChanging;

        private void OnPropertyChanging(string property)
        {
            // Both events are raised only when a handler is attached.
            if (this.PropertyChanging != null)
            {
                this.PropertyChanging(this, new PropertyChangingEventArgs(property));
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string property)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        #endregion

        #region IEquatable<T> Members

        public override bool Equals(object obj)
        {
            // Anything that is not an InputItem, including null, becomes null here and so compares
            // false.
            InputItem item = obj as InputItem;
            return Equals(item);
        }

        public bool Equals(InputItem other)
        {
            if (other == null)
            {
                return false;
            }
            // Only the key is compared, so two items with different Text or InputType but the same
            // Id are equal.
            return this.Id == other.Id;
        }

        #endregion
    }
}
