// Stand-in for Silverlight's panels (Panel, Grid, Canvas, StackPanel), for this project's phone
// host: children joined to the element tree, row/column values kept as attached
// properties; nothing is arranged.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    /// <summary>
    /// Children of a panel: each joins the panel in the element tree.
    /// </summary>
    public sealed class UIElementCollection : Collection<UIElement>
    {
        private readonly UIElement m_owner;

        internal UIElementCollection(UIElement owner)
        {
            m_owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            m_owner.AttachChild(item);
        }

        protected override void SetItem(int index, UIElement item)
        {
            m_owner.DetachChild(this[index]);
            base.SetItem(index, item);
            m_owner.AttachChild(item);
        }

        protected override void RemoveItem(int index)
        {
            UIElement item = this[index];
            base.RemoveItem(index);
            m_owner.DetachChild(item);
        }

        protected override void ClearItems()
        {
            var items = new List<UIElement>(this);
            base.ClearItems();
            foreach (UIElement item in items)
            {
                m_owner.DetachChild(item);
            }
        }
    }

    [ContentProperty("Children")]
    public abstract class Panel : FrameworkElement
    {
        private readonly UIElementCollection m_children;

        protected Panel()
        {
            m_children = new UIElementCollection(this);
        }

        public UIElementCollection Children
        {
            get { return m_children; }
        }

        public Brush Background { get; set; }

        internal override IList<UIElement> GetVisualChildren()
        {
            return new List<UIElement>(m_children);
        }
    }

    public sealed class RowDefinition : DependencyObject
    {
        public RowDefinition()
        {
            this.Height = new GridLength(1.0, GridUnitType.Star);
        }

        public GridLength Height { get; set; }
    }

    public sealed class ColumnDefinition : DependencyObject
    {
        public ColumnDefinition()
        {
            this.Width = new GridLength(1.0, GridUnitType.Star);
        }

        public GridLength Width { get; set; }
    }

    public sealed class RowDefinitionCollection : Collection<RowDefinition>
    {
    }

    public sealed class ColumnDefinitionCollection : Collection<ColumnDefinition>
    {
    }

    public class Grid : Panel
    {
        public static readonly DependencyProperty RowProperty = DependencyProperty.RegisterAttached("Row", typeof(int), typeof(Grid), new PropertyMetadata(0));

        public static readonly DependencyProperty ColumnProperty = DependencyProperty.RegisterAttached("Column", typeof(int), typeof(Grid), new PropertyMetadata(0));

        /// <summary>
        /// Silverlight's Grid also has ColumnSpan. There is none here, so a Grid.ColumnSpan
        /// attribute fails to load with "Unknown attached property".
        /// </summary>
        public static readonly DependencyProperty RowSpanProperty = DependencyProperty.RegisterAttached("RowSpan", typeof(int), typeof(Grid), new PropertyMetadata(1));

        private readonly RowDefinitionCollection m_rowDefinitions = new RowDefinitionCollection();

        private readonly ColumnDefinitionCollection m_columnDefinitions = new ColumnDefinitionCollection();

        public RowDefinitionCollection RowDefinitions
        {
            get { return m_rowDefinitions; }
        }

        public ColumnDefinitionCollection ColumnDefinitions
        {
            get { return m_columnDefinitions; }
        }

        public static void SetRow(FrameworkElement element, int value)
        {
            element.SetValue(RowProperty, value);
        }

        public static void SetColumn(FrameworkElement element, int value)
        {
            element.SetValue(ColumnProperty, value);
        }

        public static void SetRowSpan(FrameworkElement element, int value)
        {
            element.SetValue(RowSpanProperty, value);
        }
    }

    public class Canvas : Panel
    {
    }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }
}
