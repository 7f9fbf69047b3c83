// Stand-in for Silverlight's Control, ContentControl, UserControl, Border, Image, ScrollViewer and
// ProgressBar, for this project's phone host: property values and events, content joined to the
// element tree, a content template built for non-element content; no templates, layout or drawing.
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public enum Orientation
    {
        Vertical = 0,
        Horizontal = 1,
    }

    public enum ScrollBarVisibility
    {
        Disabled = 0,
        Auto = 1,
        Hidden = 2,
        Visible = 3,
    }

    public class Control : FrameworkElement
    {
        private bool m_isEnabled = true;

        public Control()
        {
            this.FontSize = 20.0;
        }

        public Brush Foreground { get; set; }

        public Brush Background { get; set; }

        public Thickness BorderThickness { get; set; }

        public double FontSize { get; set; }

        public FontFamily FontFamily { get; set; }

        public HorizontalAlignment HorizontalContentAlignment { get; set; }

        public bool IsEnabled
        {
            get { return m_isEnabled; }
            // A plain field: setting it doesn't disable child controls or raise IsEnabledChanged,
            // as Silverlight's dependency property does.
            set { m_isEnabled = value; }
        }

        /// <summary>
        /// Takes the keyboard focus (the element that had it gets LostFocus).
        /// </summary>
        public bool Focus()
        {
            FocusManager.SetFocusedElement(this);
            // Always true; Silverlight's returns false when the control can't take focus, such as
            // when it is disabled or not visible.
            return true;
        }
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        private object m_content;

        private UIElement m_generated;

        private DataTemplate m_contentTemplate;

        public object Content
        {
            get { return m_content; }
            set { SetContent(value, true); }
        }

        internal void SetContent(object value, bool raiseLoaded)
        {
            DetachChild(m_content as UIElement);
            DetachChild(m_generated);
            m_generated = null;
            m_content = value;
            if (value is UIElement)
            {
                AttachChild((UIElement)value, raiseLoaded);
            }
            else
            {
                Generate();
            }
        }

        public DataTemplate ContentTemplate
        {
            get { return m_contentTemplate; }
            set
            {
                m_contentTemplate = value;
                if (!(m_content is UIElement))
                {
                    DetachChild(m_generated);
                    m_generated = null;
                    Generate();
                }
            }
        }

        /// <summary>
        /// Non-element content with a template: the template's tree, whose DataContext is the
        /// content.
        /// </summary>
        private void Generate()
        {
            if (m_contentTemplate == null || m_content == null)
            {
                // Content that isn't an element and has no template gets no tree here, where
                // Silverlight shows its ToString text in a TextBlock.
                return;
            }
            var root = m_contentTemplate.LoadContent() as FrameworkElement;
            if (root != null)
            {
                root.DataContext = m_content;
                m_generated = root;
                AttachChild(root);
            }
        }

        internal override IList<UIElement> GetVisualChildren()
        {
            UIElement child = m_content as UIElement ?? m_generated;
            return child != null ? new[] { child } : new UIElement[0];
        }
    }

    [ContentProperty("Content")]
    public class UserControl : Control
    {
        private UIElement m_content;

        public UIElement Content
        {
            get { return m_content; }
            set
            {
                DetachChild(m_content);
                m_content = value;
                AttachChild(value);
            }
        }

        internal override IList<UIElement> GetVisualChildren()
        {
            return m_content != null ? new[] { m_content } : new UIElement[0];
        }
    }

    public class ContentPresenter : ContentControl
    {
    }

    [ContentProperty("Child")]
    public class Border : FrameworkElement
    {
        private UIElement m_child;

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

        public Brush Background { get; set; }

        public Thickness BorderThickness { get; set; }

        internal override IList<UIElement> GetVisualChildren()
        {
            return m_child != null ? new[] { m_child } : new UIElement[0];
        }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }

        public Stretch Stretch { get; set; }
    }

    public class ScrollViewer : ContentControl
    {
        public ScrollBarVisibility VerticalScrollBarVisibility
        {
            get { return (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); }
            set { SetVerticalScrollBarVisibility(this, value); }
        }

        public double VerticalOffset { get; private set; }

        public void ScrollToVerticalOffset(double offset)
        {
            // Takes the offset as given; Silverlight's keeps it between zero and the scrollable
            // height.
            this.VerticalOffset = offset;
        }

        public static readonly DependencyProperty VerticalScrollBarVisibilityProperty = DependencyProperty.RegisterAttached("VerticalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(ScrollViewer), new PropertyMetadata(ScrollBarVisibility.Visible));

        public static void SetVerticalScrollBarVisibility(DependencyObject element, ScrollBarVisibility value)
        {
            element.SetValue(VerticalScrollBarVisibilityProperty, value);
        }
    }

    public class ProgressBar : Control
    {
        public bool IsIndeterminate { get; set; }

        public double Value { get; set; }
    }
}
