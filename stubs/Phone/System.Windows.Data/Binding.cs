// Stand-in for Silverlight's data binding, for this project's phone host: a binding reads its path
// from its Source or the element's DataContext, follows PropertyChanged along the path to refresh
// the target, passes the value through the code's converter, and (TwoWay) writes a changed target
// value back to the source.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Markup;

namespace System.Windows.Data
{
    public enum BindingMode
    {
        OneWay = 1,
        OneTime = 2,
        TwoWay = 3,
    }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public class Binding
    {
        public Binding()
        {
            this.Mode = BindingMode.OneWay;
        }

        public PropertyPath Path { get; set; }

        public BindingMode Mode { get; set; }

        public object Source { get; set; }

        public IValueConverter Converter { get; set; }
    }

    /// <summary>
    /// One binding on one element's property.
    /// </summary>
    public class BindingExpression
    {
        private readonly FrameworkElement m_target;

        private readonly Binding m_binding;

        private readonly string[] m_path;

        private readonly INotifyPropertyChanged[] m_watched;

        private object m_lastSource;

        private bool m_evaluated;

        private bool m_updating;

        internal BindingExpression(FrameworkElement target, DependencyProperty targetProperty, Binding binding)
        {
            m_target = target;
            m_binding = binding;
            this.TargetProperty = targetProperty;
            string path = binding.Path != null ? binding.Path.Path : null;
            m_path = string.IsNullOrEmpty(path) || path == "." ? new string[0] : path.Split('.');
            m_watched = new INotifyPropertyChanged[m_path.Length];
        }

        internal DependencyProperty TargetProperty { get; private set; }

        /// <summary>
        /// Reads the source again (only when it changed, unless forced) and sets the target.
        /// </summary>
        internal void Refresh(bool force)
        {
            object source = m_binding.Source ?? m_target.DataContext;
            if (!force && m_evaluated && object.ReferenceEquals(source, m_lastSource))
            {
                return;
            }
            bool wasEvaluated = m_evaluated;
            m_lastSource = source;
            m_evaluated = true;
            Unwatch();
            object value = source;
            bool resolved = source != null;
            for (int i = 0; i < m_path.Length && resolved; i++)
            {
                m_watched[i] = value as INotifyPropertyChanged;
                if (m_watched[i] != null)
                {
                    m_watched[i].PropertyChanged += OnSourcePropertyChanged;
                }
                PropertyInfo property = DependencyProperty.FindProperty(value.GetType(), m_path[i]);
                value = property != null ? property.GetValue(value, null) : null;
                resolved = property != null && (value != null || i == m_path.Length - 1);
            }
            if (!resolved)
            {
                if (!wasEvaluated)
                {
                    return;
                }
                value = null;
            }
            else if (m_binding.Converter != null)
            {
                // The converter always gets a null parameter and the invariant culture;
                // Silverlight's passes the binding's ConverterParameter and its ConverterCulture
                // or else the target's language.
                value = m_binding.Converter.Convert(value, this.TargetProperty.PropertyType, null, CultureInfo.InvariantCulture);
            }
            SetTarget(value);
        }

        private void SetTarget(object value)
        {
            Type type = this.TargetProperty.PropertyType;
            object converted;
            try
            {
                converted = value == null && type.IsValueType ? Activator.CreateInstance(type) : XamlReader.ConvertValue(value, type);
            }
            catch (InvalidCastException)
            {
                // A value the target can't take fails the binding, as Silverlight's does: the
                // target gets its default.
                converted = type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            m_updating = true;
            try
            {
                m_target.SetValue(this.TargetProperty, converted);
            }
            finally
            {
                m_updating = false;
            }
        }

        internal void Release()
        {
            Unwatch();
            m_evaluated = false;
            m_lastSource = null;
        }

        private void Unwatch()
        {
            for (int i = 0; i < m_watched.Length; i++)
            {
                if (m_watched[i] != null)
                {
                    m_watched[i].PropertyChanged -= OnSourcePropertyChanged;
                    m_watched[i] = null;
                }
            }
        }

        private void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            int index = Array.IndexOf(m_watched, sender as INotifyPropertyChanged);
            if (index >= 0 && (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == m_path[index]))
            {
                // Runs whatever the mode, so a OneTime binding also follows source changes;
                // Silverlight's reads a OneTime source just once.
                Refresh(true);
            }
        }

        /// <summary>
        /// TwoWay: writes the target's value back to the last property of the path.
        /// </summary>
        public void UpdateSource()
        {
            if (m_updating || m_binding.Mode != BindingMode.TwoWay || m_path.Length == 0)
            {
                return;
            }
            object owner = m_binding.Source ?? m_target.DataContext;
            for (int i = 0; i < m_path.Length - 1 && owner != null; i++)
            {
                PropertyInfo step = DependencyProperty.FindProperty(owner.GetType(), m_path[i]);
                owner = step != null ? step.GetValue(owner, null) : null;
            }
            if (owner == null)
            {
                return;
            }
            PropertyInfo property = DependencyProperty.FindProperty(owner.GetType(), m_path[m_path.Length - 1]);
            if (property == null || !property.CanWrite)
            {
                return;
            }
            object value = m_target.GetValue(this.TargetProperty);
            if (m_binding.Converter != null)
            {
                value = m_binding.Converter.ConvertBack(value, property.PropertyType, null, CultureInfo.InvariantCulture);
            }
            m_updating = true;
            try
            {
                property.SetValue(owner, XamlReader.ConvertValue(value, property.PropertyType), null);
            }
            finally
            {
                m_updating = false;
            }
        }
    }
}
