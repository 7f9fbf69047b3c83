// Stand-in for the phone toolkit's controls that this project's XAML and code use (PhoneTextBox,
// ListPicker, ToggleSwitch, PerformanceProgressBar, WrapPanel, ContextMenu, MenuItem,
// LongListSelector, the drag and flick gesture arguments), for this project's phone host: their values, selection and events; a hold
// opens an element's context menu, a tap on a menu item clicks it, a tap on a toggle switch flips
// it; a long list realises its groups' headers and items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace Microsoft.Phone.Controls
{
    public class PhoneTextBox : TextBox
    {
        public string Hint { get; set; }

        public ImageSource ActionIcon { get; set; }

        /// <summary>
        /// Nothing in this stub raises ActionIconTapped; the toolkit's PhoneTextBox raises it when
        /// its action icon is tapped.
        /// </summary>
        public event EventHandler ActionIconTapped;
    }

    public class ListPickerItem : ContentControl
    {
    }

    public class ListPicker : Selector
    {
        public object Header { get; set; }

        public DataTemplate FullModeItemTemplate { get; set; }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ListPickerItem;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ListPickerItem();
        }

        /// <summary>
        /// A list picker shows its first item when it gets items (no SelectionChanged for that).
        /// </summary>
        internal override void OnItemsChanged()
        {
            base.OnItemsChanged();
            if (this.SelectedIndex < 0 && this.Items.Count > 0)
            {
                Select(0, false);
            }
        }
    }

    /// <summary>
    /// Derives from ToggleButton here; the toolkit's ToggleSwitch is a ContentControl that keeps
    /// its own IsChecked and raises its own Checked and Unchecked events.
    /// </summary>
    public class ToggleSwitch : ToggleButton
    {
        public object Header { get; set; }
    }

    public class PerformanceProgressBar : ProgressBar
    {
    }

    public class WrapPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    /// <summary>
    /// A menu shown on a hold of the element it is attached to; its DataContext is that element's.
    /// </summary>
    public class ContextMenu : ItemsControl
    {
        private bool m_isOpen;

        public bool IsOpen
        {
            get { return m_isOpen; }
            set
            {
                if (m_isOpen == value)
                {
                    return;
                }
                m_isOpen = value;
                RoutedEventHandler handler = value ? Opened : Closed;
                if (handler != null)
                {
                    handler(this, new RoutedEventArgs { OriginalSource = this });
                }
            }
        }

        public event RoutedEventHandler Opened;

        public event RoutedEventHandler Closed;

        internal UIElement Owner
        {
            get { return m_parent; }
            set { m_parent = value; }
        }
    }

    public static class ContextMenuService
    {
        public static readonly DependencyProperty ContextMenuProperty = DependencyProperty.RegisterAttached("ContextMenu", typeof(ContextMenu), typeof(ContextMenuService), new PropertyMetadata(null));

        public static ContextMenu GetContextMenu(DependencyObject element)
        {
            // A null element gives null in this stub, unlike the toolkit's ContextMenuService,
            // which throws ArgumentNullException.
            return element != null ? (ContextMenu)element.GetValue(ContextMenuProperty) : null;
        }

        public static void SetContextMenu(DependencyObject element, ContextMenu value)
        {
            element.SetValue(ContextMenuProperty, value);
            if (value != null)
            {
                value.Owner = element as UIElement;
            }
        }
    }

    public class HeaderedItemsControl : ItemsControl
    {
        public object Header { get; set; }
    }

    /// <summary>
    /// A tap clicks the item and closes its context menu.
    /// </summary>
    public class MenuItem : HeaderedItemsControl
    {
        public event RoutedEventHandler Click;

        internal override bool OnMouseLeftButtonUpCore(MouseButtonEventArgs e)
        {
            if (!this.IsEnabled)
            {
                return true;
            }
            var menu = m_parent as ContextMenu;
            if (menu != null)
            {
                menu.IsOpen = false;
            }
            if (Click != null)
            {
                Click(this, new RoutedEventArgs { OriginalSource = this });
            }
            return true;
        }
    }

    public class DragStartedGestureEventArgs : EventArgs
    {
    }

    public class DragDeltaGestureEventArgs : EventArgs
    {
        public double HorizontalChange { get; set; }

        public double VerticalChange { get; set; }
    }

    public class DragCompletedGestureEventArgs : EventArgs
    {
    }

    public class FlickGestureEventArgs : EventArgs
    {
        public double Angle { get; set; }
    }

    public class GroupViewOpenedEventArgs : RoutedEventArgs
    {
        public ItemsControl ItemsControl { get; private set; }
    }

    public class GroupViewClosingEventArgs : CancelEventArgs
    {
        public ItemsControl ItemsControl { get; private set; }

        public object SelectedGroup { get; private set; }
    }

    /// <summary>
    /// A list of groups: each group's header and items realised in turn,
    /// following the groups' own collection changes.
    /// </summary>
    public class LongListSelector : ItemsControl
    {
        private readonly List<INotifyCollectionChanged> m_watchedGroups = new List<INotifyCollectionChanged>();

        private object m_selectedItem;

        public DataTemplate GroupHeaderTemplate { get; set; }

        public DataTemplate GroupItemTemplate { get; set; }

        public object SelectedItem
        {
            get { return m_selectedItem; }
            set
            {
                object old = m_selectedItem;
                m_selectedItem = value;
                if (!object.Equals(old, value) && SelectionChanged != null)
                {
                    SelectionChanged(this, new SelectionChangedEventArgs());
                }
            }
        }

        public event SelectionChangedEventHandler SelectionChanged;

        /// <summary>
        /// Neither group-view event is ever raised in this stub; the toolkit's LongListSelector
        /// raises them when its group picker opens and closes.
        /// </summary>
        public event EventHandler<GroupViewOpenedEventArgs> GroupViewOpened;

        public event EventHandler<GroupViewClosingEventArgs> GroupViewClosing;

        /// <summary>
        /// Does nothing here; the toolkit's LongListSelector scrolls the list to bring the group
        /// into view.
        /// </summary>
        public void ScrollToGroup(object group)
        {
        }

        /// <summary>
        /// Does nothing here; the toolkit's LongListSelector closes its open group view.
        /// </summary>
        public void CloseGroupView()
        {
        }

        internal override void OnItemsChanged()
        {
            foreach (INotifyCollectionChanged group in m_watchedGroups)
            {
                group.CollectionChanged -= OnGroupChanged;
            }
            m_watchedGroups.Clear();
            foreach (object item in this.Items)
            {
                var group = item as INotifyCollectionChanged;
                if (group != null)
                {
                    group.CollectionChanged += OnGroupChanged;
                    m_watchedGroups.Add(group);
                }
            }
            base.OnItemsChanged();
        }

        private void OnGroupChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged();
        }

        internal override IEnumerable<KeyValuePair<object, DataTemplate>> RealisedItems()
        {
            foreach (object group in this.Items)
            {
                yield return new KeyValuePair<object, DataTemplate>(group, this.GroupHeaderTemplate);
                var items = group as IEnumerable;
                if (items != null && !(group is string))
                {
                    foreach (object item in items)
                    {
                        yield return new KeyValuePair<object, DataTemplate>(item, this.ItemTemplate);
                    }
                }
            }
        }
    }
}
