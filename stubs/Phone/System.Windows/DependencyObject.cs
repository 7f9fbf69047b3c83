// Stand-in for Silverlight's dependency property system, for this project's phone host: values
// kept per object, metadata defaults and changed callbacks. Properties the stand-in keeps as plain
// CLR properties are reached through the same DependencyProperty handle (by name), so bindings,
// style setters and storyboards set them alike.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Threading;

namespace System.Windows
{
    /// <summary>
    /// Called when a dependency property's value changes.
    /// </summary>
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    /// <summary>
    /// An object holding dependency property values.
    /// </summary>
    public class DependencyObject
    {
        private Dictionary<DependencyProperty, object> m_values;

        /// <summary>
        /// The one dispatcher of the phone host.
        /// </summary>
        public Dispatcher Dispatcher
        {
            get { return Deployment.Current.Dispatcher; }
        }

        public object GetValue(DependencyProperty dp)
        {
            if (dp.ClrProperty != null)
            {
                return dp.ClrProperty.GetValue(this, null);
            }
            object value;
            if (m_values != null && m_values.TryGetValue(dp, out value))
            {
                return value;
            }
            return dp.GetDefaultValue();
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            if (dp.ClrProperty != null)
            {
                dp.ClrProperty.SetValue(this, value, null);
                return;
            }
            object oldValue = GetValue(dp);
            if (m_values == null)
            {
                m_values = new Dictionary<DependencyProperty, object>();
            }
            m_values[dp] = value;
            if (!object.Equals(oldValue, value) && dp.Metadata != null && dp.Metadata.PropertyChangedCallback != null)
            {
                dp.Metadata.PropertyChangedCallback(this, new DependencyPropertyChangedEventArgs(dp, oldValue, value));
            }
        }
    }

    /// <summary>
    /// A property registered with the property system, or (stand-in) a handle on a plain CLR
    /// property of an element.
    /// </summary>
    public sealed class DependencyProperty
    {
        public static readonly object UnsetValue = new object();

        private static readonly Dictionary<string, DependencyProperty> s_registered = new Dictionary<string, DependencyProperty>();

        private DependencyProperty(string name, Type propertyType, Type ownerType, PropertyMetadata metadata, PropertyInfo clrProperty)
        {
            this.Name = name;
            this.PropertyType = propertyType;
            this.Metadata = metadata;
            this.ClrProperty = clrProperty;
        }

        internal string Name { get; private set; }

        internal Type PropertyType { get; private set; }

        internal PropertyMetadata Metadata { get; private set; }

        internal PropertyInfo ClrProperty { get; private set; }

        internal object GetDefaultValue()
        {
            if (this.Metadata != null && this.Metadata.DefaultValue != UnsetValue)
            {
                return this.Metadata.DefaultValue;
            }
            return this.PropertyType.IsValueType ? Activator.CreateInstance(this.PropertyType) : null;
        }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            var dp = new DependencyProperty(name, propertyType, ownerType, typeMetadata, null);
            lock (s_registered)
            {
                s_registered[ownerType.FullName + "." + name] = dp;
            }
            return dp;
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return Register(name, propertyType, ownerType, defaultMetadata);
        }

        /// <summary>
        /// Stand-in: the registered property of that name on the type or its bases, else a handle
        /// on the type's CLR property of that name (null when neither exists).
        /// </summary>
        internal static DependencyProperty Lookup(Type ownerType, string name)
        {
            lock (s_registered)
            {
                for (Type t = ownerType; t != null; t = t.BaseType)
                {
                    DependencyProperty dp;
                    if (s_registered.TryGetValue(t.FullName + "." + name, out dp))
                    {
                        return dp;
                    }
                }
                PropertyInfo property = FindProperty(ownerType, name);
                if (property == null)
                {
                    return null;
                }
                string key = "clr:" + property.DeclaringType.FullName + "." + name;
                DependencyProperty handle;
                if (!s_registered.TryGetValue(key, out handle))
                {
                    handle = new DependencyProperty(name, property.PropertyType, property.DeclaringType, null, property);
                    s_registered[key] = handle;
                }
                return handle;
            }
        }

        /// <summary>
        /// The most derived public instance property of that name (a property hidden with "new"
        /// is found once, on the type that declares it last).
        /// </summary>
        internal static PropertyInfo FindProperty(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo property = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    return property;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Default value and changed callback of a dependency property.
    /// </summary>
    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue)
            : this(defaultValue, null)
        {
        }

        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback)
            : this(DependencyProperty.UnsetValue, propertyChangedCallback)
        {
        }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            this.DefaultValue = defaultValue;
            this.PropertyChangedCallback = propertyChangedCallback;
        }

        public object DefaultValue { get; private set; }

        public PropertyChangedCallback PropertyChangedCallback { get; private set; }
    }

    public class DependencyPropertyChangedEventArgs : EventArgs
    {
        public DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
        {
            this.Property = property;
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public DependencyProperty Property { get; private set; }

        public object OldValue { get; private set; }

        public object NewValue { get; private set; }
    }

    /// <summary>
    /// A path to a property: a dependency property or a dotted name path.
    /// </summary>
    public sealed class PropertyPath
    {
        public PropertyPath(object parameter)
        {
            this.Property = parameter as DependencyProperty;
            this.Path = this.Property != null ? this.Property.Name : Convert.ToString(parameter);
        }

        public PropertyPath(string path, params object[] pathParameters)
        {
            this.Path = path;
        }

        public string Path { get; private set; }

        internal DependencyProperty Property { get; private set; }
    }
}
