// Stand-in for the Silverlight element tree and controls (see README): properties, events, bindings and
// items, nothing drawn or laid out.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }
    public enum HorizontalAlignment { Left, Center, Right, Stretch }
    public enum VerticalAlignment { Top, Center, Bottom, Stretch }

    public class RoutedEventArgs : EventArgs { }
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public struct Point
    {
        public Point(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Size
    {
        public Size(double width, double height) { Width = width; Height = height; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Thickness
    {
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public double Left, Top, Right, Bottom;

        /// <summary>XAML's "5" or "5,0,0,0".</summary>
        public static Thickness Parse(string text)
        {
            double[] v = text.Split(',').Select(s => double.Parse(s, Globalization.CultureInfo.InvariantCulture)).ToArray();
            // Only a four-value list is split per side; any other count takes its first value for
            // all four sides, so XAML's two-value "10,5" gives 10 everywhere, unlike Silverlight,
            // where two values set left and right to the first and top and bottom to the second.
            return v.Length == 4 ? new Thickness(v[0], v[1], v[2], v[3]) : new Thickness(v[0], v[0], v[0], v[0]);
        }
    }

    public struct GridLength
    {
        /// <summary>
        /// Keeps the XAML text as written, unlike Silverlight's GridLength, whose Value is a double
        /// with a separate unit type such as Auto, Pixel or Star.
        /// </summary>
        public string Value { get; private set; }
        public static GridLength Parse(string text) { return new GridLength { Value = text }; }
    }

    public class DependencyObject { }

    /// <summary>Names the CLR property that a binding sets.</summary>
    public class DependencyProperty
    {
        internal DependencyProperty(string name) { Name = name; }
        internal string Name { get; }
    }

    public class ResourceDictionary : Dictionary<object, object> { }

    public class DataTemplate
    {
        internal Func<object> Create;
        public DependencyObject LoadContent() { return (DependencyObject)Create(); }
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event MouseButtonEventHandler MouseRightButtonDown;

        /// <summary>Host side: the user presses a mouse button on the element.</summary>
        public void RaiseMouseLeftButtonDown() { MouseLeftButtonDown?.Invoke(this, new MouseButtonEventArgs()); }
        public void RaiseMouseRightButtonDown() { MouseRightButtonDown?.Invoke(this, new MouseButtonEventArgs()); }
    }

    public class FrameworkElement : UIElement
    {
        object dataContext;
        bool hasDataContext, updating;
        readonly List<BindingExpression> bindings = new List<BindingExpression>();
        internal Dictionary<string, object> Names;
        internal object ToolTip;

        public string Name { get; set; }
        public double MinWidth { get; set; }
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public FrameworkElement Parent { get; private set; }

        /// <summary>The elements this one holds, in order: what the host shows and what inherits its DataContext.</summary>
        public virtual IEnumerable<UIElement> VisualChildren { get { return Enumerable.Empty<UIElement>(); } }

        /// <summary>Set here, or else inherited from the parent.</summary>
        public object DataContext
        {
            get { return hasDataContext ? dataContext : Parent?.DataContext; }
            set { dataContext = value; hasDataContext = true; Refresh(); }
        }

        public object FindName(string name) { return Names != null && Names.TryGetValue(name, out object o) ? o : null; }

        public void SetBinding(DependencyProperty dp, Binding binding)
        {
            var expression = new BindingExpression(this, GetType().GetProperty(dp.Name), binding);
            bindings.Add(expression);
            Update(expression);
        }

        internal void Update(BindingExpression expression)
        {
            updating = true;
            try { expression.Update(); }
            finally { updating = false; }
        }

        /// <summary>Called by a property the user edits: TwoWay bindings write the new value to their source.</summary>
        protected void OnValueChanged(string property, object value)
        {
            if (updating) return;
            foreach (BindingExpression b in bindings)
                if (b.Property.Name == property && b.Binding.Mode == BindingMode.TwoWay) b.WriteBack(value);
        }

        internal void Refresh()
        {
            foreach (BindingExpression b in bindings) Update(b);
            foreach (UIElement child in VisualChildren.Append(ToolTip as UIElement)) (child as FrameworkElement)?.Refresh();
        }

        protected internal void Attach(UIElement child)
        {
            if (child is FrameworkElement element)
            {
                element.Parent = this;
                element.Refresh();
            }
        }
    }

    /// <summary>One binding of one target property: follows the path from the source, and again on each change.</summary>
    sealed class BindingExpression
    {
        readonly FrameworkElement target;
        readonly List<Action> unsubscribe = new List<Action>();
        internal readonly Reflection.PropertyInfo Property;
        internal readonly Binding Binding;

        internal BindingExpression(FrameworkElement target, Reflection.PropertyInfo property, Binding binding)
        {
            this.target = target;
            Property = property;
            Binding = binding;
        }

        string[] Parts { get { return (Binding.Path ?? "").Split('.', StringSplitOptions.RemoveEmptyEntries); } }

        internal void Update()
        {
            unsubscribe.ForEach(u => u());
            unsubscribe.Clear();
            object value = Binding.Source ?? target.DataContext;
            foreach (string part in Parts)
            {
                if (value == null) break;
                // Binding.Mode is not read here, so a OneTime binding keeps following later
                // changes, unlike Silverlight, where OneTime sets the target once.
                if (value is ComponentModel.INotifyPropertyChanged source)
                {
                    ComponentModel.PropertyChangedEventHandler handler = (s, e) => { if (e.PropertyName == part) target.Update(this); };
                    source.PropertyChanged += handler;
                    unsubscribe.Add(() => source.PropertyChanged -= handler);
                }
                value = value.GetType().GetProperty(part)?.GetValue(value);
            }
            if (Binding.Converter != null)
                value = Binding.Converter.Convert(value, Property.PropertyType, null, Globalization.CultureInfo.CurrentCulture);
            if (value != null && Property.PropertyType == typeof(string)) value = value.ToString();
            Property.SetValue(target, value);
        }

        internal void WriteBack(object value)
        {
            object source = Binding.Source ?? target.DataContext;
            string[] parts = Parts;
            foreach (string part in parts.Take(parts.Length - 1)) source = source?.GetType().GetProperty(part)?.GetValue(source);
            // The value goes to the source without the converter's ConvertBack, unlike
            // Silverlight, which converts a TwoWay value back before setting the source.
            source?.GetType().GetProperty(parts.Last()).SetValue(source, value);
        }
    }
}

namespace System.Windows.Input
{
    public class MouseButtonEventArgs : RoutedEventArgs { }
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
}

namespace System.Windows.Media
{
    public class Brush
    {
        public static Brush Parse(string text) { return new SolidColorBrush { Color = Color.Parse(text) }; }
    }

    public class SolidColorBrush : Brush
    {
        public Color Color { get; set; }
        public override string ToString() { return Color.ToString(); }
    }

    public struct Color
    {
        public byte A, R, G, B;

        /// <summary>A colour name or #hex, as XAML takes them.</summary>
        public static Color Parse(string text)
        {
            Drawing.Color c = Drawing.ColorTranslator.FromHtml(text);
            return new Color { A = c.A, R = c.R, G = c.G, B = c.B };
        }

        public override string ToString() { return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B); }
    }
}

namespace System.Windows.Data
{
    public enum BindingMode { OneWay, OneTime, TwoWay }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, Globalization.CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, Globalization.CultureInfo culture);
    }

    public class Binding
    {
        public Binding() { }
        public Binding(string path) { Path = path; }
        public string Path { get; set; }
        public object Source { get; set; }
        public BindingMode Mode { get; set; }
        public IValueConverter Converter { get; set; }
    }
}

namespace System.Windows.Controls
{
    public enum Orientation { Vertical, Horizontal }

    public class UIElementCollection : Collection<UIElement>
    {
        readonly FrameworkElement owner;
        public UIElementCollection(FrameworkElement owner) { this.owner = owner; }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            owner.Attach(item);
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }
        public UIElementCollection Children { get; }
        public Brush Background { get; set; }
        public override IEnumerable<UIElement> VisualChildren { get { return Children; } }
    }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    public class RowDefinition
    {
        public GridLength Height { get; set; }
    }

    public class Grid : Panel
    {
        public Collection<RowDefinition> RowDefinitions { get; } = new Collection<RowDefinition>();
        /// <summary>
        /// Keeps no row, unlike Silverlight, where Grid.GetRow would then return the value set.
        /// </summary>
        public static void SetRow(FrameworkElement element, int value) { }
    }

    public class Border : FrameworkElement
    {
        UIElement child;
        public Brush Background { get; set; }
        public Brush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }
        public UIElement Child { get { return child; } set { child = value; Attach(value); } }
        public override IEnumerable<UIElement> VisualChildren { get { return new[] { child }; } }
    }

    public class TextBlock : FrameworkElement
    {
        public static readonly DependencyProperty TextProperty = new DependencyProperty("Text");
        public string Text { get; set; }
    }

    public class Control : FrameworkElement
    {
        public Brush Background { get; set; }
        public Brush Foreground { get; set; }
    }

    public class TextBox : Control
    {
        public static readonly DependencyProperty TextProperty = new DependencyProperty("Text");
        string text;
        public string Text { get { return text; } set { text = value; OnValueChanged("Text", value); } }
    }

    public class ContentControl : Control
    {
        object content;
        public object Content { get { return content; } set { content = value; Attach(value as UIElement); } }
        public override IEnumerable<UIElement> VisualChildren { get { return new[] { content as UIElement }; } }
    }

    public class UserControl : ContentControl { }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        /// <summary>Host side: the user clicks the button.</summary>
        public void RaiseClick() { Click?.Invoke(this, new RoutedEventArgs()); }
    }

    public static class ToolTipService
    {
        public static void SetToolTip(DependencyObject element, object value)
        {
            var owner = (FrameworkElement)element;
            owner.ToolTip = value;
            owner.Attach(value as UIElement);
        }

        public static object GetToolTip(DependencyObject element) { return ((FrameworkElement)element).ToolTip; }
    }

    /// <summary>Makes an element per item of ItemsSource, from ItemTemplate or else showing DisplayMemberPath.</summary>
    public class ItemsControl : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = new DependencyProperty("ItemsSource");
        IEnumerable itemsSource;
        string displayMemberPath;
        DataTemplate itemTemplate;
        readonly List<UIElement> containers = new List<UIElement>();

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                if (itemsSource is INotifyCollectionChanged old) old.CollectionChanged -= ItemsChanged;
                itemsSource = value;
                if (value is INotifyCollectionChanged changing) changing.CollectionChanged += ItemsChanged;
                Generate();
            }
        }

        public string DisplayMemberPath { get { return displayMemberPath; } set { displayMemberPath = value; Generate(); } }
        public DataTemplate ItemTemplate { get { return itemTemplate; } set { itemTemplate = value; Generate(); } }
        public override IEnumerable<UIElement> VisualChildren { get { return containers; } }

        void ItemsChanged(object sender, NotifyCollectionChangedEventArgs e) { Generate(); }

        protected virtual FrameworkElement CreateContainer()
        {
            if (itemTemplate != null) return (FrameworkElement)itemTemplate.LoadContent();
            var text = new TextBlock();
            text.SetBinding(TextBlock.TextProperty, new Binding(displayMemberPath));
            return text;
        }

        protected virtual void Generate()
        {
            containers.Clear();
            foreach (object item in itemsSource ?? Enumerable.Empty<object>())
            {
                FrameworkElement container = CreateContainer();
                container.DataContext = item;
                containers.Add(container);
                Attach(container);
            }
        }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs { }
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class Selector : ItemsControl
    {
        object selectedItem;
        public event SelectionChangedEventHandler SelectionChanged;

        public object SelectedItem
        {
            get { return selectedItem; }
            // The event fires even when the same item is set again, and the item need not be among
            // the items, unlike Silverlight, which raises SelectionChanged only on a real change
            // of selection.
            set { selectedItem = value; SelectionChanged?.Invoke(this, new SelectionChangedEventArgs()); }
        }

        public int SelectedIndex
        {
            get { return ItemsSource == null ? -1 : ItemsSource.Cast<object>().ToList().IndexOf(selectedItem); }
            // Setting -1 throws an ArgumentOutOfRangeException from ElementAt, unlike Silverlight,
            // where -1 clears the selection.
            set { SelectedItem = ItemsSource.Cast<object>().ElementAt(value); }
        }

        /// <summary>A selected item that is no longer among the items is dropped.</summary>
        protected override void Generate()
        {
            base.Generate();
            if (SelectedIndex < 0) selectedItem = null;
        }
    }

    public class ComboBox : Selector { }

    public class ListBox : Selector { }

    public class DataGridTextColumn
    {
        public Binding Binding { get; set; }
    }

    /// <summary>A row per item: a horizontal panel with a text per column.</summary>
    public class DataGrid : Selector
    {
        public Collection<DataGridTextColumn> Columns { get; } = new Collection<DataGridTextColumn>();
        public bool IsReadOnly { get; set; }
        public bool AutoGenerateColumns { get; set; }

        protected override FrameworkElement CreateContainer()
        {
            var row = new StackPanel { Orientation = Orientation.Horizontal };
            foreach (DataGridTextColumn column in Columns)
            {
                var cell = new TextBlock();
                cell.SetBinding(TextBlock.TextProperty, column.Binding);
                row.Children.Add(cell);
            }
            return row;
        }
    }
}
