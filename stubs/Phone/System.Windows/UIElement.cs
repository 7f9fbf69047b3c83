// Stand-in for Silverlight's UIElement and FrameworkElement, for this project's phone host:
// elements keep their property values, sit in a parent/child tree (DataContext inherited down it,
// names found up it), raise their events (input events bubble to the parents), and are neither
// laid out nor drawn. The Perform* methods are the host's input: they raise what a finger or key
// on the phone would.
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows
{
    public abstract class UIElement : DependencyObject
    {
        private Visibility m_visibility;

        internal UIElement m_parent;

        internal bool m_loaded;

        #region Properties
        public Visibility Visibility
        {
            get { return m_visibility; }
            set
            {
                m_visibility = value;
                OnTargetPropertyChanged("Visibility");
            }
        }

        public Projection Projection { get; set; }

        public Transform RenderTransform { get; set; }
        #endregion

        #region Events
        public event EventHandler<GestureEventArgs> Tap;

        public event EventHandler<GestureEventArgs> Hold;

        public event KeyEventHandler KeyUp;

        public event TextCompositionEventHandler TextInput;

        public event RoutedEventHandler GotFocus;

        public event RoutedEventHandler LostFocus;

        public event EventHandler<ManipulationStartedEventArgs> ManipulationStarted;
        #endregion

        public void UpdateLayout()
        {
        }

        /// <summary>
        /// No layout: every element stands at the origin.
        /// </summary>
        public GeneralTransform TransformToVisual(UIElement visual)
        {
            return new MatrixTransform();
        }

        #region Host input
        /// <summary>
        /// A tap on this element: the button release and Tap bubble from here up the tree
        /// (a button clicks on the way).
        /// </summary>
        public void PerformTap()
        {
            var mouse = new MouseButtonEventArgs { OriginalSource = this };
            Bubble(e => e.OnMouseLeftButtonUpCore(mouse), () => mouse.Handled);
            var args = new GestureEventArgs { OriginalSource = this };
            Bubble(e => Raise(e.Tap, e, args), () => args.Handled);
        }

        /// <summary>
        /// A hold on this element; an element with a context menu opens it.
        /// </summary>
        public void PerformHold()
        {
            var args = new GestureEventArgs { OriginalSource = this };
            Bubble(e => Raise(e.Hold, e, args), () => args.Handled);
            Bubble(e => e.OnHoldCore(), () => false);
        }

        /// <summary>
        /// A key pressed and released while this element has the focus.
        /// </summary>
        public void PerformKey(Key key)
        {
            var up = new KeyEventArgs(key) { OriginalSource = this };
            Bubble(e => Raise(e.KeyUp, e, up), () => up.Handled);
        }

        private static bool Raise<T>(EventHandler<T> handler, UIElement sender, T args)
        {
            if (handler != null)
            {
                handler(sender, args);
            }
            return false;
        }

        private static bool Raise(KeyEventHandler handler, UIElement sender, KeyEventArgs args)
        {
            if (handler != null)
            {
                handler(sender, args);
            }
            return false;
        }

        /// <summary>
        /// Runs the step on this element and its parents in turn, until one returns true or the
        /// event is handled.
        /// </summary>
        private void Bubble(Func<UIElement, bool> step, Func<bool> handled)
        {
            for (UIElement element = this; element != null && !handled(); element = element.m_parent)
            {
                if (step(element))
                {
                    return;
                }
            }
        }

        internal virtual bool OnMouseLeftButtonUpCore(MouseButtonEventArgs e)
        {
            return false;
        }

        /// <summary>
        /// A hold opens the element's context menu, if it has one.
        /// </summary>
        internal virtual bool OnHoldCore()
        {
            Microsoft.Phone.Controls.ContextMenu menu = Microsoft.Phone.Controls.ContextMenuService.GetContextMenu(this);
            if (menu == null)
            {
                return false;
            }
            menu.IsOpen = true;
            return true;
        }

        internal void RaiseGotFocus()
        {
            if (GotFocus != null)
            {
                GotFocus(this, new RoutedEventArgs { OriginalSource = this });
            }
        }

        internal void RaiseLostFocus()
        {
            if (LostFocus != null)
            {
                LostFocus(this, new RoutedEventArgs { OriginalSource = this });
            }
        }
        #endregion

        #region Tree
        /// <summary>
        /// The element's children in the tree (panel children, content, items, popup child).
        /// </summary>
        internal virtual IList<UIElement> GetVisualChildren()
        {
            return new UIElement[0];
        }

        /// <summary>
        /// Joins a child to this element: parent set, inherited DataContext refreshed, Loaded
        /// raised when this element is loaded.
        /// </summary>
        internal void AttachChild(UIElement child)
        {
            AttachChild(child, true);
        }

        internal void AttachChild(UIElement child, bool raiseLoaded)
        {
            if (child == null)
            {
                return;
            }
            child.m_parent = this;
            child.InvalidateInheritedDataContext();
            if (m_loaded && raiseLoaded)
            {
                RaiseLoaded(child);
            }
        }

        internal void DetachChild(UIElement child)
        {
            if (child == null || child.m_parent != this)
            {
                return;
            }
            child.m_parent = null;
            if (child.m_loaded)
            {
                RaiseUnloaded(child);
            }
            child.ReleaseBindings();
        }

        /// <summary>
        /// The DataContext may have changed here: bindings whose source changed read it again.
        /// </summary>
        internal virtual void InvalidateInheritedDataContext()
        {
            foreach (UIElement child in GetVisualChildren())
            {
                child.InvalidateInheritedDataContext();
            }
        }

        /// <summary>
        /// Out of the tree: bindings stop following their sources until joined again.
        /// </summary>
        internal virtual void ReleaseBindings()
        {
            foreach (UIElement child in GetVisualChildren())
            {
                child.ReleaseBindings();
            }
        }

        internal static void RaiseLoaded(UIElement element)
        {
            if (element.m_loaded)
            {
                return;
            }
            element.m_loaded = true;
            var fe = element as FrameworkElement;
            if (fe != null)
            {
                fe.OnLoadedCore();
            }
            foreach (UIElement child in element.GetVisualChildren())
            {
                RaiseLoaded(child);
            }
        }

        internal static void RaiseUnloaded(UIElement element)
        {
            if (!element.m_loaded)
            {
                return;
            }
            element.m_loaded = false;
            foreach (UIElement child in element.GetVisualChildren())
            {
                RaiseUnloaded(child);
            }
        }
        #endregion

        /// <summary>
        /// A property that a two-way binding may push back to its source changed.
        /// </summary>
        internal virtual void OnTargetPropertyChanged(string propertyName)
        {
        }
    }

    public class FrameworkElement : UIElement
    {
        private object m_dataContext;

        private bool m_hasDataContext;

        private ResourceDictionary m_resources;

        private Style m_style;

        private List<BindingExpression> m_bindings;

        /// <summary>
        /// Names registered by the XAML (or template) whose root this element is.
        /// </summary>
        internal Dictionary<string, object> m_nameScope;

        public FrameworkElement()
        {
            this.Width = double.NaN;
            this.Height = double.NaN;
            this.MaxWidth = double.PositiveInfinity;
            this.MaxHeight = double.PositiveInfinity;
            this.HorizontalAlignment = HorizontalAlignment.Stretch;
            this.VerticalAlignment = VerticalAlignment.Stretch;
        }

        #region Properties
        public string Name { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public double MinHeight { get; set; }

        public double MaxWidth { get; set; }

        public double MaxHeight { get; set; }

        public double ActualWidth
        {
            get { return double.IsNaN(this.Width) ? 0 : this.Width; }
        }

        public double ActualHeight
        {
            get { return double.IsNaN(this.Height) ? 0 : this.Height; }
        }

        public Thickness Margin { get; set; }

        public HorizontalAlignment HorizontalAlignment { get; set; }

        public VerticalAlignment VerticalAlignment { get; set; }

        /// <summary>
        /// Set here, or inherited from the nearest parent that has it set.
        /// </summary>
        public object DataContext
        {
            get
            {
                if (m_hasDataContext)
                {
                    return m_dataContext;
                }
                var parent = m_parent as FrameworkElement;
                return parent != null ? parent.DataContext : null;
            }
            set
            {
                m_dataContext = value;
                m_hasDataContext = true;
                InvalidateInheritedDataContext();
            }
        }

        public ResourceDictionary Resources
        {
            get
            {
                if (m_resources == null)
                {
                    m_resources = new ResourceDictionary { m_ofElement = true };
                }
                return m_resources;
            }
            set { m_resources = value; }
        }

        /// <summary>
        /// Setting a style sets the values of its setters on this element.
        /// </summary>
        public Style Style
        {
            get { return m_style; }
            set
            {
                m_style = value;
                if (value != null)
                {
                    value.ApplyTo(this);
                }
            }
        }
        #endregion

        #region Events
        public event RoutedEventHandler Loaded;

        public event SizeChangedEventHandler SizeChanged;
        #endregion

        /// <summary>
        /// The element or object registered under that name in the XAML this element belongs to.
        /// </summary>
        public object FindName(string name)
        {
            for (UIElement element = this; element != null; element = element.m_parent)
            {
                var fe = element as FrameworkElement;
                object found;
                if (fe != null && fe.m_nameScope != null && fe.m_nameScope.TryGetValue(name, out found))
                {
                    return found;
                }
            }
            return null;
        }

        internal void AddBinding(BindingExpression expression)
        {
            if (m_bindings == null)
            {
                m_bindings = new List<BindingExpression>();
            }
            m_bindings.RemoveAll(b => b.TargetProperty == expression.TargetProperty);
            m_bindings.Add(expression);
            expression.Refresh(false);
        }

        private void RefreshBindings()
        {
            if (m_bindings != null)
            {
                foreach (var expression in m_bindings.ToArray())
                {
                    expression.Refresh(false);
                }
            }
        }

        internal override void InvalidateInheritedDataContext()
        {
            RefreshBindings();
            base.InvalidateInheritedDataContext();
        }

        internal override void ReleaseBindings()
        {
            if (m_bindings != null)
            {
                foreach (var expression in m_bindings)
                {
                    expression.Release();
                }
            }
            base.ReleaseBindings();
        }

        internal override void OnTargetPropertyChanged(string propertyName)
        {
            if (m_bindings != null)
            {
                foreach (var expression in m_bindings.ToArray())
                {
                    if (expression.TargetProperty.Name == propertyName)
                    {
                        expression.UpdateSource();
                    }
                }
            }
        }

        internal virtual void OnLoadedCore()
        {
            if (Loaded != null)
            {
                Loaded(this, new RoutedEventArgs { OriginalSource = this });
            }
        }

        /// <summary>
        /// The resource of that key here or in a parent, else in the application's resources.
        /// </summary>
        internal object FindResource(object key)
        {
            for (UIElement element = this; element != null; element = element.m_parent)
            {
                var fe = element as FrameworkElement;
                if (fe != null && fe.m_resources != null && fe.m_resources.Contains(key))
                {
                    return fe.m_resources[key];
                }
            }
            return Application.FindApplicationResource(key);
        }
    }
}
