// Stand-in for Silverlight's System.Windows.Controls.Primitives (ButtonBase, ToggleButton, Selector,
// Popup), for this project's phone host: a tap clicks a button, a toggle flips and raises
// Checked/Unchecked, a selector keeps its selection and raises SelectionChanged, a popup raises
// Opened/Closed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Markup;

namespace System.Windows.Controls.Primitives
{
    public abstract class ButtonBase : ContentControl
    {
        public ICommand Command { get; set; }

        public object CommandParameter { get; set; }

        public event RoutedEventHandler Click;

        /// <summary>
        /// A tap clicks an enabled button (and stops there, as Silverlight marks the mouse event
        /// handled).
        /// </summary>
        internal override bool OnMouseLeftButtonUpCore(MouseButtonEventArgs e)
        {
            // Any left-button release over an enabled button clicks it here. In its default
            // Release mode, Silverlight's ButtonBase clicks only when the press also began on the
            // button.
            if (this.IsEnabled)
            {
                OnClick();
            }
            return true;
        }

        protected virtual void OnClick()
        {
            if (Click != null)
            {
                Click(this, new RoutedEventArgs { OriginalSource = this });
            }
            if (this.Command != null && this.Command.CanExecute(this.CommandParameter))
            {
                this.Command.Execute(this.CommandParameter);
            }
        }
    }

    public class ToggleButton : ButtonBase
    {
        private bool? m_isChecked = false;

        /// <summary>
        /// Raises Checked or Unchecked when it changes.
        /// </summary>
        public bool? IsChecked
        {
            get { return m_isChecked; }
            set
            {
                if (m_isChecked == value)
                {
                    return;
                }
                m_isChecked = value;
                OnTargetPropertyChanged("IsChecked");
                // Setting null raises no event here, whereas Silverlight's ToggleButton raises
                // Indeterminate.
                RoutedEventHandler handler = value == true ? Checked : value == false ? Unchecked : null;
                if (handler != null)
                {
                    handler(this, new RoutedEventArgs { OriginalSource = this });
                }
            }
        }

        public event RoutedEventHandler Checked;

        public event RoutedEventHandler Unchecked;

        protected override void OnClick()
        {
            // A click on the null state sets true here. Silverlight's ToggleButton goes from null
            // to false, and with IsThreeState it goes from true to null.
            this.IsChecked = this.IsChecked != true;
            base.OnClick();
        }
    }

    /// <summary>
    /// An items control with one selected item.
    /// </summary>
    public abstract class Selector : ItemsControl
    {
        private int m_selectedIndex = -1;

        private object m_selectedItem;

        public int SelectedIndex
        {
            get { return m_selectedIndex; }
            set { Select(value >= 0 && value < this.Items.Count ? value : -1, true); }
        }

        public object SelectedItem
        {
            get { return m_selectedItem; }
            set { Select(value == null ? -1 : this.Items.IndexOf(value), true); }
        }

        public event SelectionChangedEventHandler SelectionChanged;

        internal void Select(int index, bool raise)
        {
            object item = index >= 0 ? this.Items[index] : null;
            if (index == m_selectedIndex && object.Equals(item, m_selectedItem))
            {
                return;
            }
            m_selectedIndex = index;
            m_selectedItem = item;
            OnTargetPropertyChanged("SelectedIndex");
            OnTargetPropertyChanged("SelectedItem");
            if (raise)
            {
                OnSelectionChanged(new SelectionChangedEventArgs());
            }
        }

        protected virtual void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, e);
            }
        }

        /// <summary>
        /// The selection follows its item through a change of the items, or is cleared.
        /// </summary>
        internal override void OnItemsChanged()
        {
            base.OnItemsChanged();
            int index = m_selectedItem != null ? this.Items.IndexOf(m_selectedItem) : -1;
            if (index != m_selectedIndex)
            {
                Select(index, true);
            }
        }
    }

    [ContentProperty("Child")]
    public sealed class Popup : FrameworkElement
    {
        private UIElement m_child;

        private bool m_isOpen;

        public UIElement Child
        {
            get { return m_child; }
            set
            {
                DetachChild(m_child);
                m_child = value;
                AttachChild(value);
            }
        }

        /// <summary>
        /// Raises Opened or Closed when it changes.
        /// </summary>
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
                EventHandler handler = value ? Opened : Closed;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler Opened;

        public event EventHandler Closed;

        internal override IList<UIElement> GetVisualChildren()
        {
            return m_child != null ? new[] { m_child } : new UIElement[0];
        }
    }
}
