// Stand-in for the Windows Phone platform: the XAML reader behind Application.LoadComponent, and
// data binding. It reads what the project's XAML uses, no more.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml.Linq;

namespace System.Windows
{
    internal sealed class Xaml
    {
        internal const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        static readonly string[] PresentationNamespaces =
            { "System.Windows", "System.Windows.Controls", "System.Windows.Media", "System.Windows.Media.Animation" };

        readonly object root;
        readonly Dictionary<string, object> names = new Dictionary<string, object>();
        readonly List<BindingExpression> bindings = new List<BindingExpression>();
        readonly Stack<object> filling = new Stack<object>();

        Xaml(object root)
        {
            this.root = root;
        }

        /// <summary>
        /// Reads the XAML embedded in the assembly that "/Assembly;component/path.xaml" names.
        /// </summary>
        internal static XElement Read(Uri uri)
        {
            string[] parts = uri.OriginalString.TrimStart('/').Split(new[] { ";component/" }, 2, StringSplitOptions.None);
            Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == parts[0]);
            using (var stream = assembly.GetManifestResourceStream(parts[1]))
                return XDocument.Load(stream).Root;
        }

        internal static void Load(object component, Uri uri)
        {
            var xaml = new Xaml(component);
            xaml.Fill(component, Read(uri));
            FrameworkElement element = component as FrameworkElement;
            if (element != null)
                element.NameScope = xaml.names;
            foreach (Storyboard storyboard in xaml.names.Values.OfType<Storyboard>())
                foreach (Timeline child in storyboard.Children.Where(c => c.TargetName != null))
                    child.Target = (DependencyObject)xaml.names[child.TargetName];
            foreach (BindingExpression binding in xaml.bindings)
                binding.Refresh();
        }

        void Fill(object target, XElement element)
        {
            filling.Push(target);
            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                string name = attribute.Name.LocalName;
                if (attribute.Name == X + "Name")
                {
                    names[attribute.Value] = target;
                    if (target is FrameworkElement)
                        ((FrameworkElement)target).Name = attribute.Value;
                }
                else if (attribute.Name.Namespace == X)
                    continue;
                else if (name.Contains('.'))
                {
                    // An attached property: Owner.Prop through Owner.SetProp.
                    Type owner = Resolve(element.GetDefaultNamespace() + name.Split('.')[0]);
                    MethodInfo set = owner.GetMethod("Set" + name.Split('.')[1]);
                    set.Invoke(null, new[] { target, Convert(Value(attribute.Value), set.GetParameters()[1].ParameterType) });
                }
                else if (target.GetType().GetEvent(name) != null)
                {
                    EventInfo e = target.GetType().GetEvent(name);
                    e.AddEventHandler(target, Delegate.CreateDelegate(e.EventHandlerType, root, attribute.Value));
                }
                else
                    SetMember(target, name, attribute.Value);
            }
            foreach (XElement child in element.Elements())
            {
                string name = child.Name.LocalName;
                if (name.Contains('.'))
                {
                    foreach (XElement item in child.Elements())
                        Add(target, name.Split('.')[1], item);
                }
                else
                    Add(target, target.GetType().GetCustomAttribute<ContentPropertyAttribute>().Name, child);
            }
            filling.Pop();
        }

        /// <summary>
        /// A child goes into a dictionary under its x:Key or x:Name, into a list, or into the
        /// property itself.
        /// </summary>
        void Add(object target, string property, XElement element)
        {
            object value = Activator.CreateInstance(Resolve(element.Name));
            Fill(value, element);
            object current = FindProperty(target.GetType(), property).GetValue(target);
            if (current is IDictionary)
                ((IDictionary)current).Add((string)element.Attribute(X + "Key") ?? (string)element.Attribute(X + "Name"), value);
            else if (current is IList)
                ((IList)current).Add(value);
            else
                SetProperty(target, property, value);
        }

        void SetMember(object target, string name, string text)
        {
            object value = Value(text);
            Binding binding = value as Binding;
            if (binding == null)
                SetProperty(target, name, value);
            else
            {
                var expression = new BindingExpression((FrameworkElement)target, name, binding);
                ((FrameworkElement)target).Bindings.Add(expression);
                bindings.Add(expression);
            }
        }

        /// <summary>
        /// A plain string, or the value of {StaticResource Key} or {Binding ...}.
        /// </summary>
        object Value(string text)
        {
            // Only StaticResource and Binding are understood, and any other markup extension such
            // as {x:Null} is read as a Binding. A leading "{}" is not taken as an escape, unlike
            // in the phone's parser.
            if (!text.StartsWith("{"))
                return text;
            string body = text.Substring(1, text.Length - 2).Trim();
            int space = body.IndexOf(' ');
            string kind = space < 0 ? body : body.Substring(0, space);
            var args = new List<string>();
            int depth = 0, start = space + 1;
            for (int i = start; space >= 0 && i <= body.Length; i++)
            {
                if (i == body.Length || (body[i] == ',' && depth == 0))
                {
                    args.Add(body.Substring(start, i - start).Trim());
                    start = i + 1;
                }
                else if (body[i] == '{')
                    depth++;
                else if (body[i] == '}')
                    depth--;
            }
            if (kind == "StaticResource")
                return FindResource(args[0]);
            var binding = new Binding();
            foreach (string arg in args)
            {
                int eq = arg.IndexOf('=');
                string key = eq < 0 || arg.StartsWith("{") ? "Path" : arg.Substring(0, eq).Trim();
                string value = eq < 0 ? arg : arg.Substring(eq + 1).Trim();
                if (key == "Path")
                    binding.Path = new PropertyPath(value);
                else if (key == "Converter")
                    binding.Converter = (IValueConverter)Value(value);
                else if (key == "Source")
                    binding.Source = Value(value);
            }
            return binding;
        }

        /// <summary>
        /// The resources of the elements being read, innermost first, then the application's.
        /// </summary>
        object FindResource(string key)
        {
            var dictionaries = filling.OfType<FrameworkElement>().Select(e => e.Resources).ToList();
            dictionaries.Add(Application.Current.Resources);
            return dictionaries.First(d => d.ContainsKey(key))[key];
        }

        Type Resolve(XName name)
        {
            string ns = name.NamespaceName;
            if (ns == Presentation)
                return PresentationNamespaces.Select(n => typeof(Xaml).Assembly.GetType(n + "." + name.LocalName)).First(t => t != null);
            string[] parts = ns.Substring("clr-namespace:".Length).Split(';');
            string type = parts[0] + "." + name.LocalName;
            return parts.Length > 1 ? Type.GetType(type + ", " + parts[1].Substring("assembly=".Length), true) : root.GetType().Assembly.GetType(type, true);
        }

        /// <summary>
        /// The most derived property of that name, instance or static (a "new" property hides
        /// its base one).
        /// </summary>
        internal static PropertyInfo FindProperty(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
                if (property != null)
                    return property;
            }
            throw new MissingMemberException(name);
        }

        /// <summary>
        /// A dependency property is set through SetValue, so its change callback runs; any other
        /// through its CLR setter.
        /// </summary>
        internal static void SetProperty(object target, string name, object value)
        {
            FieldInfo field = target.GetType().GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            DependencyProperty dp = field == null ? null : field.GetValue(null) as DependencyProperty;
            if (dp != null)
            {
                ((DependencyObject)target).SetValue(dp, Convert(value, dp.PropertyType));
                return;
            }
            PropertyInfo property = FindProperty(target.GetType(), name);
            property.SetValue(target, Convert(value, property.PropertyType));
        }

        /// <summary>
        /// Converts a value, most often a XAML string, to the type of the property it is set to.
        /// </summary>
        internal static object Convert(object value, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            string text = value as string;
            if (value == null || type.IsInstanceOfType(value))
                return value;
            if (text == null)
                return type == typeof(string) ? value.ToString() : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            if (type.IsEnum)
                return Enum.Parse(type, text);
            if (type == typeof(Thickness))
            {
                // Only comma-separated lengths are read here. The phone's parser also accepts them
                // separated by spaces.
                double[] n = text.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                return n.Length == 1 ? new Thickness(n[0]) : n.Length == 2 ? new Thickness(n[0], n[1], n[0], n[1]) : new Thickness(n[0], n[1], n[2], n[3]);
            }
            if (type == typeof(Color) || type.IsAssignableFrom(typeof(SolidColorBrush)))
            {
                // Named colours such as Red fail in uint.Parse here. The phone's parser accepts
                // them for colours and brushes.
                uint argb = uint.Parse(text.TrimStart('#'), NumberStyles.HexNumber) | (text.Length == 7 ? 0xFF000000 : 0);
                Color color = Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
                return type == typeof(Color) ? (object)color : new SolidColorBrush(color);
            }
            if (type == typeof(TimeSpan) || type == typeof(Duration))
            {
                TimeSpan time = TimeSpan.Parse(text, CultureInfo.InvariantCulture);
                return type == typeof(TimeSpan) ? (object)time : new Duration(time);
            }
            if (typeof(IConvertible).IsAssignableFrom(type))
                return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            return Activator.CreateInstance(type, text);
        }
    }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public class Binding
    {
        public PropertyPath Path { get; set; }
        public IValueConverter Converter { get; set; }
        public object Source { get; set; }
    }

    /// <summary>
    /// Takes the path's value from Source, else from the element's DataContext, into the target
    /// property; again when the source raises PropertyChanged for it.
    /// </summary>
    internal sealed class BindingExpression
    {
        readonly FrameworkElement target;
        readonly string property;
        readonly Binding binding;
        INotifyPropertyChanged listened;

        internal BindingExpression(FrameworkElement target, string property, Binding binding)
        {
            this.target = target;
            this.property = property;
            this.binding = binding;
        }

        internal void Refresh()
        {
            object value = binding.Source ?? target.DataContext;
            if (!ReferenceEquals(value, listened))
            {
                if (listened != null)
                    listened.PropertyChanged -= OnSourceChanged;
                listened = value as INotifyPropertyChanged;
                if (listened != null)
                    listened.PropertyChanged += OnSourceChanged;
            }
            if (value == null)
                return;
            foreach (string part in binding.Path.Path.Split('.'))
                value = value == null ? null : Xaml.FindProperty(value.GetType(), part).GetValue(value);
            if (binding.Converter != null)
                value = binding.Converter.Convert(value, typeof(object), null, CultureInfo.CurrentCulture);
            Xaml.SetProperty(target, property, value);
        }

        /// <summary>
        /// Only a change of the path's first property, or of all (no name), is taken again.
        /// </summary>
        void OnSourceChanged(object sender, PropertyChangedEventArgs e)
        {
            // The phone also listens to each later object along a dotted path, so a change deeper
            // in the path updates the target there, but not here.
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == binding.Path.Path.Split('.')[0])
                Refresh();
        }
    }
}
