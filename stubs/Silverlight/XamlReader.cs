// Stand-in for Silverlight's XAML parser (see README): the elements of the presentation, sdk and clr-namespace
// namespaces, attribute text converted to the property's type, attached properties, property elements,
// x:Name, x:Key resources, event handlers on the XAML file's root object, {Binding} and {StaticResource}.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using System.Xml.Linq;

namespace System.Windows.Markup
{
    public static class XamlReader
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        public static object Load(string xaml) { return Create(XElement.Parse(xaml), null, new Dictionary<string, object>()); }

        /// <summary>Applies a XAML file to its root object, which then finds its named elements.</summary>
        internal static void Load(object component, XElement element)
        {
            var names = new Dictionary<string, object>();
            Apply(component, element, component, names);
            if (component is FrameworkElement root) root.Names = names;
        }

        static object Create(XElement element, object root, Dictionary<string, object> names)
        {
            Type type = Resolve(element.Name.Namespace, element.Name.LocalName, root);
            if (type == typeof(DataTemplate))
            {
                XElement content = element.Elements().First();
                return new DataTemplate { Create = () => Create(content, root, new Dictionary<string, object>()) };
            }
            object target = Activator.CreateInstance(type);
            Apply(target, element, root, names);
            return target;
        }

        static Type Resolve(XNamespace ns, string name, object root)
        {
            string uri = ns.NamespaceName;
            if (!uri.StartsWith("clr-namespace:")) return typeof(XamlReader).Assembly.GetExportedTypes().First(t => t.Name == name);
            string[] parts = uri.Substring(14).Split(";assembly=");
            Assembly assembly = parts.Length > 1 ? Assembly.Load(parts[1]) : root.GetType().Assembly;
            return assembly.GetType(parts[0] + "." + name);
        }

        static void Apply(object target, XElement element, object root, Dictionary<string, object> names)
        {
            foreach (XAttribute attribute in element.Attributes())
            {
                if (attribute.IsNamespaceDeclaration) continue;
                if (attribute.Name.Namespace == X)
                {
                    if (attribute.Name.LocalName == "Name")
                    {
                        names[attribute.Value] = target;
                        ((FrameworkElement)target).Name = attribute.Value;
                    }
                    continue;
                }
                Set(target, element.GetDefaultNamespace(), attribute.Name.LocalName, attribute.Value, root);
            }
            foreach (XElement child in element.Elements())
            {
                if (!child.Name.LocalName.Contains('.'))
                {
                    // Content: Children, else Content, else Child.
                    PropertyInfo content = new[] { "Children", "Content", "Child" }.Select(target.GetType().GetProperty).First(p => p != null);
                    object item = Create(child, root, names);
                    if (content.GetValue(target) is IList list) list.Add(item);
                    else content.SetValue(target, item);
                    continue;
                }
                foreach (XElement valueElement in child.Elements())
                {
                    object item = Create(valueElement, root, names);
                    object current = target.GetType().GetProperty(child.Name.LocalName.Split('.')[1])?.GetValue(target);
                    if (current is IDictionary dictionary) dictionary.Add(valueElement.Attribute(X + "Key").Value, item);
                    else if (current is IList list) list.Add(item);
                    else Set(target, child.Name.Namespace, child.Name.LocalName, item, root);
                }
            }
        }

        /// <summary>Sets a property, attached property ("Owner.Name") or event from attribute text or an object.</summary>
        static void Set(object target, XNamespace ns, string member, object value, object root)
        {
            string[] parts = member.Split('.');
            string name = parts.Last();
            if (parts.Length > 1)
            {
                Type owner = Resolve(ns, parts[0], root);
                if (!owner.IsInstanceOfType(target))
                {
                    MethodInfo setter = owner.GetMethod("Set" + name);
                    setter.Invoke(null, new[] { target, Convert(value, setter.GetParameters()[1].ParameterType) });
                    return;
                }
            }
            EventInfo e = target.GetType().GetEvent(name);
            if (e != null)
            {
                e.AddEventHandler(target, Delegate.CreateDelegate(e.EventHandlerType, root, (string)value));
                return;
            }
            PropertyInfo property = target.GetType().GetProperty(name);
            if (value is string text && text.StartsWith("{"))
            {
                value = MarkupExtension(text, root);
                if (value is Binding binding && property.PropertyType != typeof(Binding))
                {
                    ((FrameworkElement)target).SetBinding(new DependencyProperty(name), binding);
                    return;
                }
            }
            property.SetValue(target, Convert(value, property.PropertyType));
        }

        static object Convert(object value, Type type)
        {
            if (!(value is string text) || type == typeof(string) || type == typeof(object)) return value;
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type.IsPrimitive) return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            return type.GetMethod("Parse", new[] { typeof(string) }).Invoke(null, new object[] { text });
        }

        /// <summary>{StaticResource Key}, or {Binding Path, Mode=..., Converter={StaticResource Key}}.</summary>
        static object MarkupExtension(string text, object root)
        {
            string body = text.Trim('{', '}', ' ');
            int space = body.IndexOf(' ');
            string arguments = space < 0 ? "" : body.Substring(space + 1).Trim();
            if (body.StartsWith("StaticResource"))
            {
                // Looks only in the XAML root's resources and then the application's, unlike
                // Silverlight, which also searches the Resources of the elements enclosing the one
                // being set.
                ResourceDictionary resources = (root as FrameworkElement)?.Resources ?? (root as Application)?.Resources;
                return resources != null && resources.TryGetValue(arguments, out object resource) ? resource : Application.Current.Resources[arguments];
            }
            var binding = new Binding();
            foreach (string argument in arguments.Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = argument.Split('=', 2);
                string v = kv.Last().Trim();
                // Any other key, such as ConverterParameter or ElementName, is skipped, unlike
                // Silverlight, which applies it.
                switch (kv.Length == 1 ? "Path" : kv[0].Trim())
                {
                    case "Path": binding.Path = v; break;
                    case "Mode": binding.Mode = Enum.Parse<BindingMode>(v); break;
                    case "Converter": binding.Converter = (IValueConverter)MarkupExtension(v, root); break;
                }
            }
            return binding;
        }
    }
}
