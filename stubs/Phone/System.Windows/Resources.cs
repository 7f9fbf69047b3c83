// Stand-in for Silverlight's ResourceDictionary, Style/Setter and DataTemplate, for this project's
// phone host: resources by key (merged dictionaries searched after the own entries; an element's
// dictionary then gives the application's resources and the phone's theme, as the phone's
// Resources[key] does for a page that reads a theme resource), style setters
// set on the element the style is given to, templates that build a fresh element tree from their
// XAML each time they are loaded.
using System;
using System.Collections.Generic;
using System.Windows.Markup;

namespace System.Windows
{
    public class ResourceDictionary
    {
        private readonly Dictionary<object, object> m_entries = new Dictionary<object, object>();

        private readonly List<ResourceDictionary> m_merged = new List<ResourceDictionary>();

        /// <summary>
        /// True for an element's own dictionary.
        /// </summary>
        internal bool m_ofElement;

        public IList<ResourceDictionary> MergedDictionaries
        {
            get { return m_merged; }
        }

        /// <summary>
        /// The entry of that key (own entries first, then merged dictionaries; for an element's
        /// dictionary then the application's); null when none.
        /// </summary>
        public object this[object key]
        {
            get
            {
                object value;
                if (m_entries.TryGetValue(key, out value))
                {
                    return value;
                }
                for (int i = m_merged.Count - 1; i >= 0; i--)
                {
                    if (m_merged[i].Contains(key))
                    {
                        return m_merged[i][key];
                    }
                }
                return m_ofElement ? Application.FindApplicationResource(key) : null;
            }
            set { m_entries[key] = value; }
        }

        public bool Contains(object key)
        {
            if (m_entries.ContainsKey(key))
            {
                return true;
            }
            foreach (ResourceDictionary merged in m_merged)
            {
                if (merged.Contains(key))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public abstract class SetterBase
    {
    }

    /// <summary>
    /// A property value a style sets.
    /// </summary>
    public sealed class Setter : SetterBase
    {
        public Setter()
        {
        }

        public Setter(DependencyProperty property, object value)
        {
            this.Property = property;
            this.Value = value;
        }

        public DependencyProperty Property { get; set; }

        public object Value { get; set; }
    }

    [ContentProperty("Setters")]
    public sealed class Style
    {
        private readonly List<SetterBase> m_setters = new List<SetterBase>();

        public Style()
        {
        }

        public Style(Type targetType)
        {
            this.TargetType = targetType;
        }

        public Type TargetType { get; set; }

        public IList<SetterBase> Setters
        {
            get { return m_setters; }
        }

        internal void ApplyTo(FrameworkElement element)
        {
            foreach (SetterBase setterBase in m_setters)
            {
                var setter = setterBase as Setter;
                if (setter == null || setter.Property == null)
                {
                    continue;
                }
                DependencyProperty property = DependencyProperty.Lookup(element.GetType(), setter.Property.Name) ?? setter.Property;
                element.SetValue(property, XamlReader.ConvertValue(setter.Value, property.PropertyType));
            }
        }
    }

    public abstract class FrameworkTemplate : DependencyObject
    {
    }

    /// <summary>
    /// A template read from XAML: each LoadContent builds a new element tree, with its own names,
    /// its event handlers joined to the component of the XAML it was written in.
    /// </summary>
    public class DataTemplate : FrameworkTemplate
    {
        private readonly Func<DependencyObject> m_build;

        internal DataTemplate(Func<DependencyObject> build)
        {
            m_build = build;
        }

        public DependencyObject LoadContent()
        {
            return m_build != null ? m_build() : null;
        }
    }
}
