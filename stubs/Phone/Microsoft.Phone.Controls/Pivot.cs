// Stand-in for the phone SDK's Pivot and PivotItem, for this project's phone host: a selector of
// pivot items with a title; the host changes the selection through SelectedIndex.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Microsoft.Phone.Controls
{
    public class Pivot : Selector
    {
        public object Title { get; set; }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is PivotItem;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new PivotItem();
        }

        /// <summary>
        /// A pivot shows its first item when it gets items (no SelectionChanged for that).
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

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }
    }
}
