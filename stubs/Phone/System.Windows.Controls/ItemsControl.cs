// Stand-in for Silverlight's ItemsControl and ListBox (and the buttons and check box), for this
// project's phone host: items given directly or by ItemsSource (followed through its collection
// changes), each realised as a container in the element tree whose DataContext is the item and
// whose content is the ItemTemplate's tree; nothing is virtualised or laid out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace System.Windows.Controls
{
    public class Button : ButtonBase
    {
    }

    public class HyperlinkButton : ButtonBase
    {
    }

    public class CheckBox : ToggleButton
    {
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    /// <summary>
    /// The items of an items control: its own list, or a view of its ItemsSource.
    /// </summary>
    public sealed class ItemCollection : IList
    {
        private readonly ItemsControl m_owner;

        private readonly List<object> m_items = new List<object>();

        internal ItemCollection(ItemsControl owner)
        {
            m_owner = owner;
        }

        internal void Reset(IEnumerable source)
        {
            m_items.Clear();
            if (source != null)
            {
                foreach (object item in source)
                {
                    m_items.Add(item);
                }
            }
            m_owner.OnItemsChanged();
        }

        public int Count
        {
            get { return m_items.Count; }
        }

        public object this[int index]
        {
            get { return m_items[index]; }
            set
            {
                m_items[index] = value;
                m_owner.OnItemsChanged();
            }
        }

        /// <summary>
        /// Items can be added here while ItemsSource is set, and the next source change resets
        /// them; Silverlight's throws InvalidOperationException while ItemsSource is in use.
        /// </summary>
        public int Add(object value)
        {
            m_items.Add(value);
            m_owner.OnItemsChanged();
            return m_items.Count - 1;
        }

        public void Insert(int index, object value)
        {
            m_items.Insert(index, value);
            m_owner.OnItemsChanged();
        }

        public void Remove(object value)
        {
            if (m_items.Remove(value))
            {
                m_owner.OnItemsChanged();
            }
        }

        public void RemoveAt(int index)
        {
            m_items.RemoveAt(index);
            m_owner.OnItemsChanged();
        }

        public void Clear()
        {
            m_items.Clear();
            m_owner.OnItemsChanged();
        }

        public bool Contains(object value)
        {
            return m_items.Contains(value);
        }

        public int IndexOf(object value)
        {
            return m_items.IndexOf(value);
        }

        public IEnumerator GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { return m_items; }
        }

        public void CopyTo(Array array, int index)
        {
            ((ICollection)m_items).CopyTo(array, index);
        }
    }

    /// <summary>
    /// Maps items to their realised containers.
    /// </summary>
    public sealed class ItemContainerGenerator
    {
        private readonly ItemsControl m_owner;

        internal ItemContainerGenerator(ItemsControl owner)
        {
            m_owner = owner;
        }

        public DependencyObject ContainerFromIndex(int index)
        {
            List<UIElement> containers = m_owner.m_containers;
            return index >= 0 && index < containers.Count ? containers[index] : null;
        }

        public DependencyObject ContainerFromItem(object item)
        {
            return ContainerFromIndex(m_owner.m_realisedItems.IndexOf(item));
        }
    }

    [ContentProperty("Items")]
    public class ItemsControl : Control
    {
        private readonly ItemCollection m_items;

        private readonly ItemContainerGenerator m_generator;

        private IEnumerable m_itemsSource;

        private DataTemplate m_itemTemplate;

        internal readonly List<UIElement> m_containers = new List<UIElement>();

        internal readonly List<object> m_realisedItems = new List<object>();

        public ItemsControl()
        {
            m_items = new ItemCollection(this);
            m_generator = new ItemContainerGenerator(this);
        }

        public ItemCollection Items
        {
            get { return m_items; }
        }

        public ItemContainerGenerator ItemContainerGenerator
        {
            get { return m_generator; }
        }

        /// <summary>
        /// The items come from here, and follow its collection changes.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return m_itemsSource; }
            set
            {
                var oldObservable = m_itemsSource as INotifyCollectionChanged;
                if (oldObservable != null)
                {
                    oldObservable.CollectionChanged -= OnSourceCollectionChanged;
                }
                m_itemsSource = value;
                var observable = value as INotifyCollectionChanged;
                if (observable != null)
                {
                    observable.CollectionChanged += OnSourceCollectionChanged;
                }
                // Items added directly before this are dropped; Silverlight's throws if Items
                // isn't empty when ItemsSource is set.
                m_items.Reset(value);
            }
        }

        public DataTemplate ItemTemplate
        {
            get { return m_itemTemplate; }
            set
            {
                m_itemTemplate = value;
                Regenerate();
            }
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every source change rebuilds all containers, so a container taken earlier for a
            // non-element item is replaced by a new one; Silverlight's keeps the containers of
            // items the change didn't touch.
            m_items.Reset(m_itemsSource);
        }

        internal virtual void OnItemsChanged()
        {
            Regenerate();
        }

        /// <summary>
        /// Realises every item again: its own container (an element of the right kind) or a new
        /// one holding it.
        /// </summary>
        private void Regenerate()
        {
            foreach (UIElement container in m_containers)
            {
                DetachChild(container);
            }
            m_containers.Clear();
            m_realisedItems.Clear();
            foreach (KeyValuePair<object, DataTemplate> pair in RealisedItems())
            {
                object item = pair.Key;
                UIElement container;
                if (IsItemItsOwnContainerOverride(item))
                {
                    container = (UIElement)item;
                }
                else
                {
                    container = (UIElement)GetContainerForItemOverride();
                    var content = container as ContentControl;
                    if (content != null)
                    {
                        content.DataContext = item;
                        content.ContentTemplate = pair.Value;
                        content.Content = item;
                    }
                }
                m_containers.Add(container);
                m_realisedItems.Add(item);
                AttachChild(container);
            }
        }

        /// <summary>
        /// The items to realise, each with its template.
        /// </summary>
        internal virtual IEnumerable<KeyValuePair<object, DataTemplate>> RealisedItems()
        {
            foreach (object item in m_items)
            {
                yield return new KeyValuePair<object, DataTemplate>(item, m_itemTemplate);
            }
        }

        protected virtual bool IsItemItsOwnContainerOverride(object item)
        {
            return item is UIElement;
        }

        protected virtual DependencyObject GetContainerForItemOverride()
        {
            return new ContentPresenter();
        }

        internal override IList<UIElement> GetVisualChildren()
        {
            return new List<UIElement>(m_containers);
        }
    }

    public class ListBoxItem : ContentControl
    {
    }

    public class ListBox : Selector
    {
        public void ScrollIntoView(object item)
        {
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ListBoxItem;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ListBoxItem();
        }
    }
}
