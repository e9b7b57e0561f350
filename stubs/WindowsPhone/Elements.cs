// Stand-in for the Windows Phone platform: the element tree. Layout and drawing are the renderer's
// and are not rebuilt; elements keep their values, parents and children.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public enum TextWrapping { NoWrap, Wrap }

    public struct Thickness
    {
        public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength) { }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left, Top, Right, Bottom;
    }

    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X, Y;
    }

    public struct Size
    {
        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width, Height;
    }

    public struct Rect
    {
        public Rect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X, Y, Width, Height;
    }

    public struct FontWeight
    {
        internal int Weight;
    }

    public static class FontWeights
    {
        public static FontWeight Normal { get { return new FontWeight { Weight = 400 }; } }
        public static FontWeight Bold { get { return new FontWeight { Weight = 700 }; } }
    }

    public class RoutedEventArgs : EventArgs { }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class ResourceDictionary : Dictionary<object, object> { }

    public class UIElement : DependencyObject
    {
        public UIElement()
        {
            Opacity = 1;
        }

        public double Opacity { get; set; }
        public Visibility Visibility { get; set; }
        public Transform RenderTransform { get; set; }
        public UIElement Parent { get; internal set; }

        public event EventHandler<GestureEventArgs> Tap;
        public event EventHandler<ManipulationCompletedEventArgs> ManipulationCompleted;

        public void Measure(Size availableSize) { }
        public void Arrange(Rect finalRect) { }
        public void UpdateLayout() { }

        /// <summary>
        /// The element's children in tree order, as the host walks them.
        /// </summary>
        public virtual IEnumerable<UIElement> LogicalChildren
        {
            get { return Enumerable.Empty<UIElement>(); }
        }

        /// <summary>
        /// The host passes the user's tap.
        /// </summary>
        public void RaiseTap()
        {
            // Tap and ManipulationCompleted are raised only on this element. On the phone, both
            // are routed events that bubble up through the parents, so a handler on an ancestor
            // does not see a tap or drag on its child here.
            if (Tap != null)
                Tap(this, new GestureEventArgs());
        }

        /// <summary>
        /// The host passes the end of the user's drag with its total translation.
        /// </summary>
        public void RaiseManipulationCompleted(double x, double y)
        {
            if (ManipulationCompleted != null)
                ManipulationCompleted(this, new ManipulationCompletedEventArgs(new Point(x, y)));
        }

        /// <summary>
        /// An element has one parent at a time; adding it elsewhere first throws, as on the phone.
        /// </summary>
        internal static void Attach(object child, UIElement parent)
        {
            UIElement element = child as UIElement;
            if (element == null)
                return;
            if (element.Parent != null)
                throw new InvalidOperationException("Element is already the child of another element.");
            element.Parent = parent;
        }

        /// <summary>
        /// Replaces a single child: the new one is attached before the old one is let go.
        /// </summary>
        internal T Adopt<T>(T old, T value)
        {
            Attach(value, this);
            Detach(old);
            return value;
        }

        internal static void Detach(object child)
        {
            UIElement element = child as UIElement;
            if (element != null)
                element.Parent = null;
        }
    }

    public class FrameworkElement : UIElement
    {
        private object dataContext;
        private bool hasDataContext;
        internal Dictionary<string, object> NameScope;
        internal readonly List<BindingExpression> Bindings = new List<BindingExpression>();

        public FrameworkElement()
        {
            Width = double.NaN;
            Height = double.NaN;
            Resources = new ResourceDictionary();
        }

        public double Width { get; set; }
        public double Height { get; set; }
        public Thickness Margin { get; set; }
        public object Tag { get; set; }
        public string Name { get; set; }
        public ResourceDictionary Resources { get; private set; }

        /// <summary>
        /// The element's own value once set, else its parent's; a change takes the bindings of the
        /// element and of its children again.
        /// </summary>
        public object DataContext
        {
            get
            {
                if (hasDataContext)
                    return dataContext;
                FrameworkElement parent = Parent as FrameworkElement;
                return parent == null ? null : parent.DataContext;
            }
            set
            {
                dataContext = value;
                hasDataContext = true;
                RefreshBindings();
            }
        }

        internal void RefreshBindings()
        {
            foreach (BindingExpression binding in Bindings)
                binding.Refresh();
            foreach (FrameworkElement child in LogicalChildren.OfType<FrameworkElement>())
                child.RefreshBindings();
        }

        public object FindName(string name)
        {
            object found;
            for (UIElement element = this; element != null; element = element.Parent)
            {
                FrameworkElement framework = element as FrameworkElement;
                if (framework != null && framework.NameScope != null && framework.NameScope.TryGetValue(name, out found))
                    return found;
            }
            return null;
        }
    }
}

namespace System.Windows.Markup
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}

namespace System.Windows.Controls
{
    public enum Orientation { Vertical, Horizontal }

    public class UIElementCollection : Collection<UIElement>
    {
        private readonly UIElement owner;

        internal UIElementCollection(UIElement owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Only insert, remove and clear set or clear Parent. Assigning Children[i] goes through
        /// SetItem, which is not overridden here, so the new element gets no Parent and the old one
        /// keeps it. On the phone, replacing an item reparents both.
        /// </summary>
        protected override void InsertItem(int index, UIElement item)
        {
            UIElement.Attach(item, owner);
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            UIElement.Detach(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (UIElement item in this)
                UIElement.Detach(item);
            base.ClearItems();
        }
    }

    public class Control : FrameworkElement
    {
        public Brush Background { get; set; }
        public Brush Foreground { get; set; }
        public double FontSize { get; set; }
        protected object DefaultStyleKey { get; set; }
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        private object content;

        public object Content
        {
            get { return content; }
            set { content = Adopt(content, value); }
        }

        public override IEnumerable<UIElement> LogicalChildren
        {
            get { return (content as UIElement) == null ? base.LogicalChildren : new[] { (UIElement)content }; }
        }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        /// <summary>
        /// The host passes the user's click.
        /// </summary>
        public void RaiseClick()
        {
            if (Click != null)
                Click(this, new RoutedEventArgs());
        }
    }

    public class TextBlock : FrameworkElement
    {
        /// <summary>
        /// Text starts out null. On the phone, a TextBlock's Text defaults to an empty string.
        /// </summary>
        public string Text { get; set; }
        public Brush Foreground { get; set; }
        public double FontSize { get; set; }
        public FontWeight FontWeight { get; set; }
        public TextWrapping TextWrapping { get; set; }
    }

    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; private set; }
        public Brush Background { get; set; }

        public override IEnumerable<UIElement> LogicalChildren
        {
            get { return Children; }
        }
    }

    public class Grid : Panel { }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty =
            DependencyProperty.RegisterAttached("Left", typeof(double), typeof(Canvas), null);
        public static readonly DependencyProperty TopProperty =
            DependencyProperty.RegisterAttached("Top", typeof(double), typeof(Canvas), null);

        public static double GetLeft(UIElement element) { return (double)element.GetValue(LeftProperty); }
        public static void SetLeft(UIElement element, double length) { element.SetValue(LeftProperty, length); }
        public static double GetTop(UIElement element) { return (double)element.GetValue(TopProperty); }
        public static void SetTop(UIElement element, double length) { element.SetValue(TopProperty, length); }
    }

    [ContentProperty("Child")]
    public class Border : FrameworkElement
    {
        private UIElement child;

        public Brush Background { get; set; }

        public UIElement Child
        {
            get { return child; }
            set { child = Adopt(child, value); }
        }

        public override IEnumerable<UIElement> LogicalChildren
        {
            get { return child == null ? base.LogicalChildren : new[] { child }; }
        }
    }

    [ContentProperty("Content")]
    public class UserControl : Control
    {
        private UIElement content;

        public UIElement Content
        {
            get { return content; }
            set { content = Adopt(content, value); }
        }

        public override IEnumerable<UIElement> LogicalChildren
        {
            get { return content == null ? base.LogicalChildren : new[] { content }; }
        }
    }
}
