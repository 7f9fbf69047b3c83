// Stand-in for Silverlight's XAML reader, for this project's phone host: builds the element tree of
// a XAML text (the page's own root onto the component for Application.LoadComponent). Element
// types by xmlns (the presentation namespace in this stand-in, clr-namespace types in any loaded
// assembly), attribute values converted to the property types, attached properties and property
// elements, x:Name registered for FindName, event attributes joined to the component's handlers,
// resources with StaticResource, {Binding} on element properties, DataTemplate built again for
// each LoadContent, style setters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace System.Windows.Markup
{
    /// <summary>
    /// Names the property that an element's XAML content (child elements or text) goes to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>
    /// This stub has no LineNumber or LinePosition, unlike Silverlight's XamlParseException, so its
    /// messages name the element or member but not where it sits in the text.
    /// </summary>
    public class XamlParseException : Exception
    {
        public XamlParseException(string message)
            : base(message)
        {
        }

        public XamlParseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public static class XamlReader
    {
        private const string PresentationNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

        private static readonly string[] s_presentationNamespaces =
        {
            "System.Windows", "System.Windows.Controls", "System.Windows.Controls.Primitives",
            "System.Windows.Media", "System.Windows.Media.Animation", "System.Windows.Media.Imaging",
            "System.Windows.Shapes", "System.Windows.Data", "System.Windows.Input",
        };

        private static readonly Dictionary<XName, Type> s_types = new Dictionary<XName, Type>();

        #region Entry points
        /// <summary>
        /// Builds a new object tree from the XAML text.
        /// </summary>
        public static object Load(string xaml)
        {
            // Malformed text throws XmlException from XElement.Parse here, and other failures
            // while building keep their own exception types; Silverlight's XamlReader.Load reports
            // such failures as XamlParseException.
            XElement root = XElement.Parse(xaml);
            var scope = new Scope(null);
            object result = Build(root, scope, null);
            var element = result as FrameworkElement;
            if (element != null)
            {
                element.m_nameScope = scope.Names;
            }
            return result;
        }

        /// <summary>
        /// Builds the XAML's root onto the component: its attributes, resources and children, the
        /// names registered on it and the handlers taken from it.
        /// </summary>
        internal static void LoadComponent(object component, string xaml)
        {
            // As in Load, malformed text throws XmlException here, before the wrapping below; only
            // failures while building become XamlParseException.
            XElement root = XElement.Parse(xaml);
            var scope = new Scope(component);
            var element = component as FrameworkElement;
            if (element != null)
            {
                element.m_nameScope = scope.Names;
                scope.Resources.Add(element.Resources);
            }
            try
            {
                Build(root, scope, component);
            }
            catch (XamlParseException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new XamlParseException("XAML of " + component.GetType().FullName + ": " + exception.Message, exception);
            }
        }

        /// <summary>
        /// The x:Class the XAML's root names.
        /// </summary>
        internal static string ClassOf(string xaml)
        {
            XAttribute attribute = XElement.Parse(xaml).Attribute(XName.Get("Class", XamlNamespace));
            return attribute != null ? attribute.Value : null;
        }
        #endregion

        #region Building
        private sealed class Scope
        {
            public Scope(object component)
            {
                this.Component = component;
                this.Names = new Dictionary<string, object>();
                this.Resources = new List<ResourceDictionary>();
            }

            /// <summary>
            /// The object whose methods handle the XAML's events.
            /// </summary>
            public object Component;

            public Dictionary<string, object> Names;

            /// <summary>
            /// Dictionaries of the elements being built, outermost first.
            /// </summary>
            public List<ResourceDictionary> Resources;

            public Type StyleTargetType;
        }

        private static object Build(XElement xml, Scope scope, object instance)
        {
            Type type = instance != null ? instance.GetType() : ResolveType(xml.Name);
            if (instance == null)
            {
                if (type == typeof(DataTemplate))
                {
                    return BuildTemplate(xml, scope);
                }
                if (type == typeof(string))
                {
                    return xml.Value;
                }
                instance = Activator.CreateInstance(type);
            }

            int pushed = scope.Resources.Count;
            Type outerStyleTarget = scope.StyleTargetType;
            try
            {
                // Resources first, so the attributes and children can use them.
                foreach (XElement child in xml.Elements())
                {
                    if (child.Name.LocalName.EndsWith(".Resources", StringComparison.Ordinal))
                    {
                        FillResources(instance, child, scope);
                    }
                }
                if (instance is Style)
                {
                    XAttribute target = xml.Attribute("TargetType");
                    scope.StyleTargetType = target != null ? ResolveTypeName(target.Value, xml) : null;
                }

                // The style first, so the element's own attributes win over its setters.
                foreach (XAttribute attribute in xml.Attributes().OrderBy(a => a.Name.LocalName == "Style" ? 0 : 1))
                {
                    SetAttribute(instance, xml, attribute, scope);
                }

                var content = new List<object>();
                foreach (XNode node in xml.Nodes())
                {
                    var child = node as XElement;
                    if (child == null)
                    {
                        var text = node as XText;
                        if (text != null && text.Value.Trim().Length > 0)
                        {
                            content.Add(text.Value.Trim());
                        }
                        continue;
                    }
                    if (child.Name.LocalName.EndsWith(".Resources", StringComparison.Ordinal))
                    {
                        continue;
                    }
                    if (child.Name.LocalName.Contains("."))
                    {
                        SetPropertyElement(instance, child, scope);
                    }
                    else
                    {
                        content.Add(Build(child, scope, null));
                    }
                }
                if (content.Count > 0)
                {
                    SetContent(instance, content);
                }
            }
            finally
            {
                scope.Resources.RemoveRange(pushed, scope.Resources.Count - pushed);
                scope.StyleTargetType = outerStyleTarget;
            }
            return instance;
        }

        private static DataTemplate BuildTemplate(XElement xml, Scope scope)
        {
            XElement content = xml.Elements().FirstOrDefault();
            var resources = new List<ResourceDictionary>(scope.Resources);
            object component = scope.Component;
            return new DataTemplate(() =>
            {
                if (content == null)
                {
                    return null;
                }
                var templateScope = new Scope(component);
                templateScope.Resources.AddRange(resources);
                object root = Build(content, templateScope, null);
                var element = root as FrameworkElement;
                if (element != null)
                {
                    element.m_nameScope = templateScope.Names;
                }
                return (DependencyObject)root;
            });
        }

        private static void FillResources(object instance, XElement property, Scope scope)
        {
            PropertyInfo info = DependencyProperty.FindProperty(instance.GetType(), "Resources");
            var dictionary = (ResourceDictionary)info.GetValue(instance, null);
            scope.Resources.Add(dictionary);
            foreach (XElement entry in property.Elements())
            {
                XAttribute key = entry.Attribute(XName.Get("Key", XamlNamespace)) ?? entry.Attribute(XName.Get("Name", XamlNamespace));
                object value = Build(entry, scope, null);
                if (key == null)
                {
                    var style = value as Style;
                    if (style == null)
                    {
                        throw new XamlParseException("Resource without x:Key: " + entry.Name.LocalName);
                    }
                    dictionary[style.TargetType] = value;
                }
                else
                {
                    dictionary[key.Value] = value;
                }
            }
        }

        private static void SetAttribute(object instance, XElement xml, XAttribute attribute, Scope scope)
        {
            if (attribute.IsNamespaceDeclaration)
            {
                return;
            }
            string name = attribute.Name.LocalName;
            if (attribute.Name.Namespace == XamlNamespace)
            {
                if (name == "Name")
                {
                    RegisterName(instance, attribute.Value, scope);
                }
                return;
            }
            if (name == "Name" && instance is FrameworkElement)
            {
                RegisterName(instance, attribute.Value, scope);
                return;
            }
            if (instance is Setter && name == "Property")
            {
                ((Setter)instance).Property = DependencyProperty.Lookup(scope.StyleTargetType ?? typeof(FrameworkElement), attribute.Value);
                return;
            }
            if (instance is Setter && name == "Value")
            {
                ((Setter)instance).Value = attribute.Value.StartsWith("{", StringComparison.Ordinal) ? EvaluateExtension(Extension.Parse(attribute.Value), scope) : attribute.Value;
                return;
            }
            if (instance is Style && name == "TargetType")
            {
                ((Style)instance).TargetType = scope.StyleTargetType;
                return;
            }

            int dot = name.IndexOf('.');
            if (dot > 0)
            {
                XNamespace ns = attribute.Name.Namespace == XNamespace.None ? xml.GetDefaultNamespace() : attribute.Name.Namespace;
                Type owner = ResolveType(ns + name.Substring(0, dot));
                string member = name.Substring(dot + 1);
                if (owner.IsInstanceOfType(instance) && DependencyProperty.FindProperty(instance.GetType(), member) != null)
                {
                    SetMember(instance, member, attribute.Value, scope);
                }
                else
                {
                    SetAttached(owner, member, instance, ValueOf(attribute.Value, scope, AttachedType(owner, member)));
                }
                return;
            }

            Type type = instance.GetType();
            if (DependencyProperty.FindProperty(type, name) != null)
            {
                SetMember(instance, name, attribute.Value, scope);
                return;
            }
            EventInfo info = type.GetEvent(name, BindingFlags.Public | BindingFlags.Instance);
            if (info != null)
            {
                info.AddEventHandler(instance, Handler(info.EventHandlerType, attribute.Value, scope));
                return;
            }
            throw new XamlParseException("Unknown member " + type.Name + "." + name);
        }

        private static void RegisterName(object instance, string name, Scope scope)
        {
            scope.Names[name] = instance;
            var element = instance as FrameworkElement;
            if (element != null)
            {
                element.Name = name;
            }
        }

        /// <summary>
        /// An instance property from an attribute: a binding, a resource or a converted text.
        /// </summary>
        private static void SetMember(object instance, string name, string text, Scope scope)
        {
            PropertyInfo property = DependencyProperty.FindProperty(instance.GetType(), name);
            if (text.StartsWith("{", StringComparison.Ordinal) && !text.StartsWith("{}", StringComparison.Ordinal))
            {
                Extension extension = Extension.Parse(text);
                if (extension.Name == "Binding")
                {
                    var element = instance as FrameworkElement;
                    if (element == null)
                    {
                        throw new XamlParseException("Binding on " + instance.GetType().Name + "." + name);
                    }
                    element.AddBinding(new BindingExpression(element, DependencyProperty.Lookup(instance.GetType(), name), MakeBinding(extension, scope)));
                    return;
                }
                property.SetValue(instance, ConvertValue(EvaluateExtension(extension, scope), property.PropertyType), null);
                return;
            }
            if (property.PropertyType == typeof(Type))
            {
                throw new XamlParseException("Type-valued attribute " + name);
            }
            // Text escaped with a leading {} keeps those braces here, and ValueOf does the same
            // for attached properties; XAML drops the {} prefix and takes the rest literally. For
            // example, "{}{0}" on a string property gives "{}{0}" here and "{0}" in Silverlight.
            property.SetValue(instance, ConvertValue(text, property.PropertyType), null);
        }

        private static object ValueOf(string text, Scope scope, Type type)
        {
            if (text.StartsWith("{", StringComparison.Ordinal) && !text.StartsWith("{}", StringComparison.Ordinal))
            {
                return ConvertValue(EvaluateExtension(Extension.Parse(text), scope), type);
            }
            return ConvertValue(text, type);
        }

        private static Type AttachedType(Type owner, string member)
        {
            MethodInfo setter = owner.GetMethod("Set" + member, BindingFlags.Public | BindingFlags.Static);
            if (setter == null)
            {
                throw new XamlParseException("Unknown attached property " + owner.Name + "." + member);
            }
            return setter.GetParameters()[1].ParameterType;
        }

        private static void SetAttached(Type owner, string member, object instance, object value)
        {
            MethodInfo setter = owner.GetMethod("Set" + member, BindingFlags.Public | BindingFlags.Static);
            if (setter == null)
            {
                throw new XamlParseException("Unknown attached property " + owner.Name + "." + member);
            }
            setter.Invoke(null, new[] { instance, value });
        }

        /// <summary>
        /// A property element (Owner.Property): a collection filled, or a property set, or an
        /// attached property of another type set on the instance.
        /// </summary>
        private static void SetPropertyElement(object instance, XElement xml, Scope scope)
        {
            string name = xml.Name.LocalName;
            int dot = name.IndexOf('.');
            Type owner = ResolveType(xml.Name.Namespace + name.Substring(0, dot));
            string member = name.Substring(dot + 1);
            var values = xml.Elements().Select(child => Build(child, scope, null)).ToList();
            if (!owner.IsInstanceOfType(instance))
            {
                SetAttached(owner, member, instance, values.FirstOrDefault());
                return;
            }
            PropertyInfo property = DependencyProperty.FindProperty(instance.GetType(), member);
            if (property == null)
            {
                throw new XamlParseException("Unknown member " + instance.GetType().Name + "." + member);
            }
            var collection = property.GetValue(instance, null) as IList;
            if (collection != null && (values.Count != 1 || !property.CanWrite || !property.PropertyType.IsInstanceOfType(values[0])))
            {
                foreach (object value in values)
                {
                    collection.Add(value);
                }
                return;
            }
            property.SetValue(instance, ConvertValue(values.FirstOrDefault(), property.PropertyType), null);
        }

        private static void SetContent(object instance, List<object> content)
        {
            var attribute = (ContentPropertyAttribute)Attribute.GetCustomAttribute(instance.GetType(), typeof(ContentPropertyAttribute), true);
            if (attribute == null)
            {
                throw new XamlParseException(instance.GetType().Name + " takes no content");
            }
            PropertyInfo property = DependencyProperty.FindProperty(instance.GetType(), attribute.Name);
            var collection = typeof(IList).IsAssignableFrom(property.PropertyType) || !property.CanWrite ? property.GetValue(instance, null) as IList : null;
            if (collection != null)
            {
                foreach (object value in content)
                {
                    collection.Add(value);
                }
                return;
            }
            property.SetValue(instance, ConvertValue(content[0], property.PropertyType), null);
        }

        /// <summary>
        /// A delegate of the event's type on the component's method of that name.
        /// </summary>
        private static Delegate Handler(Type handlerType, string methodName, Scope scope)
        {
            if (scope.Component == null)
            {
                throw new XamlParseException("No component for handler " + methodName);
            }
            for (Type type = scope.Component.GetType(); type != null; type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    if (method.Name != methodName)
                    {
                        continue;
                    }
                    Delegate handler = Delegate.CreateDelegate(handlerType, scope.Component, method, false);
                    if (handler != null)
                    {
                        return handler;
                    }
                }
            }
            throw new XamlParseException("No handler " + scope.Component.GetType().Name + "." + methodName + " for " + handlerType.Name);
        }
        #endregion

        #region Markup extensions
        /// <summary>
        /// A parsed {Name positional, Key=Value} markup extension.
        /// </summary>
        private sealed class Extension
        {
            public string Name;

            public readonly List<string> Positional = new List<string>();

            public readonly Dictionary<string, string> Named = new Dictionary<string, string>();

            public static Extension Parse(string text)
            {
                text = text.Trim();
                string body = text.Substring(1, text.Length - 2).Trim();
                int space = body.IndexOfAny(new[] { ' ', '\t', '\r', '\n' });
                var extension = new Extension { Name = space < 0 ? body : body.Substring(0, space) };
                int colon = extension.Name.IndexOf(':');
                if (colon >= 0)
                {
                    extension.Name = extension.Name.Substring(colon + 1);
                }
                if (space < 0)
                {
                    return extension;
                }
                // Commas and equals signs split values here even inside single quotes, unlike
                // XAML's markup extension syntax, which treats quoted text as one value; only
                // Converter and Source values have their quotes trimmed, by ExtensionValue.
                foreach (string part in SplitTopLevel(body.Substring(space + 1), ','))
                {
                    int equals = IndexOfTopLevel(part, '=');
                    if (equals < 0)
                    {
                        extension.Positional.Add(part.Trim());
                    }
                    else
                    {
                        extension.Named[part.Substring(0, equals).Trim()] = part.Substring(equals + 1).Trim();
                    }
                }
                return extension;
            }

            private static int IndexOfTopLevel(string text, char c)
            {
                int depth = 0;
                for (int i = 0; i < text.Length; i++)
                {
                    if (text[i] == '{')
                    {
                        depth++;
                    }
                    else if (text[i] == '}')
                    {
                        depth--;
                    }
                    else if (text[i] == c && depth == 0)
                    {
                        return i;
                    }
                }
                return -1;
            }

            private static IEnumerable<string> SplitTopLevel(string text, char separator)
            {
                int index;
                while ((index = IndexOfTopLevel(text, separator)) >= 0)
                {
                    yield return text.Substring(0, index);
                    text = text.Substring(index + 1);
                }
                yield return text;
            }
        }

        private static object EvaluateExtension(Extension extension, Scope scope)
        {
            switch (extension.Name)
            {
                case "StaticResource":
                    string key = extension.Positional.Count > 0 ? extension.Positional[0] : extension.Named["ResourceKey"];
                    return FindResource(key, scope);
                case "Binding":
                    return MakeBinding(extension, scope);
                // Only StaticResource and Binding are evaluated. Other extensions that Silverlight
                // accepts, such as {x:Null}, {TemplateBinding} and {RelativeSource}, throw here:
                // Parse strips the prefix and no case matches.
                default:
                    throw new XamlParseException("Unknown markup extension " + extension.Name);
            }
        }

        private static object FindResource(string key, Scope scope)
        {
            for (int i = scope.Resources.Count - 1; i >= 0; i--)
            {
                if (scope.Resources[i].Contains(key))
                {
                    return scope.Resources[i][key];
                }
            }
            object value = Application.FindApplicationResource(key);
            if (value == null)
            {
                throw new XamlParseException("Cannot find resource " + key);
            }
            return value;
        }

        /// <summary>
        /// Only Path, Mode, Converter and Source are read. Other Binding settings that Silverlight
        /// takes, such as ElementName or ConverterParameter, are ignored without error.
        /// </summary>
        private static Binding MakeBinding(Extension extension, Scope scope)
        {
            var binding = new Binding();
            string text;
            if (extension.Positional.Count > 0)
            {
                binding.Path = new PropertyPath(extension.Positional[0]);
            }
            if (extension.Named.TryGetValue("Path", out text))
            {
                binding.Path = new PropertyPath(text);
            }
            if (extension.Named.TryGetValue("Mode", out text))
            {
                binding.Mode = (BindingMode)Enum.Parse(typeof(BindingMode), text, true);
            }
            if (extension.Named.TryGetValue("Converter", out text))
            {
                binding.Converter = (IValueConverter)ExtensionValue(text, scope);
            }
            if (extension.Named.TryGetValue("Source", out text))
            {
                binding.Source = ExtensionValue(text, scope);
            }
            return binding;
        }

        private static object ExtensionValue(string text, Scope scope)
        {
            return text.StartsWith("{", StringComparison.Ordinal) ? EvaluateExtension(Extension.Parse(text), scope) : text.Trim('\'');
        }
        #endregion

        #region Types
        private static Type ResolveType(XName name)
        {
            lock (s_types)
            {
                Type type;
                if (s_types.TryGetValue(name, out type))
                {
                    return type;
                }
                type = FindType(name.NamespaceName, name.LocalName);
                if (type == null)
                {
                    throw new XamlParseException("Unknown type " + name);
                }
                s_types[name] = type;
                return type;
            }
        }

        private static Type ResolveTypeName(string text, XElement context)
        {
            int colon = text.IndexOf(':');
            XNamespace ns = colon < 0 ? context.GetDefaultNamespace() : context.GetNamespaceOfPrefix(text.Substring(0, colon));
            return ResolveType(ns + text.Substring(colon + 1));
        }

        private static Type FindType(string xmlns, string name)
        {
            if (xmlns == PresentationNamespace)
            {
                foreach (string ns in s_presentationNamespaces)
                {
                    Type type = typeof(XamlReader).Assembly.GetType(ns + "." + name);
                    if (type != null)
                    {
                        return type;
                    }
                }
                return null;
            }
            if (xmlns.StartsWith("clr-namespace:", StringComparison.Ordinal))
            {
                // The assembly= part of the namespace is ignored, and only assemblies already
                // loaded are searched, with the first match winning; Silverlight looks in the
                // assembly that the namespace names.
                string clrNamespace = xmlns.Substring("clr-namespace:".Length).Split(';')[0];
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type type = assembly.GetType(clrNamespace + "." + name);
                    if (type != null)
                    {
                        return type;
                    }
                }
            }
            return null;
        }
        #endregion

        #region Values
        /// <summary>
        /// A value given to a property of that type: as it is when it fits, else converted (from
        /// XAML text as Silverlight's type converters read it).
        /// </summary>
        internal static object ConvertValue(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                type = underlying;
                if (type.IsInstanceOfType(value))
                {
                    return value;
                }
            }
            if (type == typeof(string))
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            var text = value as string;
            if (text == null)
            {
                if (type.IsEnum)
                {
                    return Enum.ToObject(type, value);
                }
                if (value is Color && type.IsAssignableFrom(typeof(SolidColorBrush)))
                {
                    return new SolidColorBrush((Color)value);
                }
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            return FromText(text.Trim(), type);
        }

        private static object FromText(string text, Type type)
        {
            CultureInfo invariant = CultureInfo.InvariantCulture;
            if (type.IsEnum)
            {
                return Enum.Parse(type, text, true);
            }
            if (type == typeof(double))
            {
                return text == "Auto" ? double.NaN : double.Parse(text, invariant);
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return Convert.ChangeType(text, type, invariant);
            }
            if (type == typeof(Thickness))
            {
                double[] v = Numbers(text);
                return v.Length == 1 ? new Thickness(v[0]) : v.Length == 2 ? new Thickness(v[0], v[1], v[0], v[1]) : new Thickness(v[0], v[1], v[2], v[3]);
            }
            if (type == typeof(GridLength))
            {
                if (text == "Auto")
                {
                    return GridLength.Auto;
                }
                if (text.EndsWith("*", StringComparison.Ordinal))
                {
                    return new GridLength(text.Length == 1 ? 1.0 : double.Parse(text.TrimEnd('*'), invariant), GridUnitType.Star);
                }
                return new GridLength(double.Parse(text, invariant));
            }
            if (type == typeof(PointCollection))
            {
                double[] v = Numbers(text);
                var points = new PointCollection();
                for (int i = 0; i + 1 < v.Length; i += 2)
                {
                    points.Add(new Point(v[i], v[i + 1]));
                }
                return points;
            }
            if (type == typeof(Color))
            {
                return ParseColor(text);
            }
            if (type.IsAssignableFrom(typeof(SolidColorBrush)))
            {
                return new SolidColorBrush(ParseColor(text));
            }
            if (type == typeof(FontFamily))
            {
                return new FontFamily(text);
            }
            if (type.IsAssignableFrom(typeof(BitmapImage)))
            {
                return new BitmapImage(new Uri(text, UriKind.RelativeOrAbsolute));
            }
            if (type == typeof(Uri))
            {
                return new Uri(text, UriKind.RelativeOrAbsolute);
            }
            if (type == typeof(InputScope))
            {
                var scope = new InputScope();
                scope.Names.Add(new InputScopeName { NameValue = (InputScopeNameValue)Enum.Parse(typeof(InputScopeNameValue), text, true) });
                return scope;
            }
            // Only the types listed above convert from text. A TypeConverter attribute on a
            // property or type is not consulted, unlike in Silverlight, so text for any other type
            // throws here.
            throw new XamlParseException("Cannot convert '" + text + "' to " + type.Name);
        }

        private static double[] Numbers(string text)
        {
            return text.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        }

        private static Color ParseColor(string text)
        {
            if (text.StartsWith("#", StringComparison.Ordinal))
            {
                string hex = text.Substring(1);
                uint argb = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                if (hex.Length == 6)
                {
                    argb |= 0xFF000000;
                }
                return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
            }
            PropertyInfo named = typeof(Colors).GetProperty(text, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (named == null)
            {
                throw new XamlParseException("Unknown colour " + text);
            }
            return (Color)named.GetValue(null, null);
        }
        #endregion
    }
}
