// Stand-in for Xamarin.Forms written for this project: cells, TableView, ListView and data templates.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms
{
    public abstract class Cell : Element
    {
        public double Height { get; set; } = -1;
        public bool IsEnabled { get; set; } = true;
        public event EventHandler Tapped;
        internal void SendTapped() => Tapped?.Invoke(this, EventArgs.Empty);
        internal bool HasTapped => Tapped != null;
    }

    public class ViewCell : Cell
    {
        View _view;
        public View View { get => _view; set { _view = value; Adopt(value); } }
        internal override IEnumerable<BindableObject> LogicalKids { get { if (_view != null) yield return _view; } }
    }

    public class TextCell : Cell
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Of<TextCell, string>(nameof(Text));
        public static readonly BindableProperty DetailProperty = BindableProperty.Of<TextCell, string>(nameof(Detail));
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Detail { get => (string)GetValue(DetailProperty); set => SetValue(DetailProperty, value); }
        public Color TextColor { get; set; }
    }

    public class ImageCell : TextCell
    {
        /// <summary>
        /// Only the bindable property exists here, without the ImageSource accessor that ImageCell
        /// has in Xamarin.Forms, so the value can only be set through SetValue or a binding.
        /// </summary>
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Of<ImageCell, ImageSource>(nameof(ImageSource));
    }

    public class SwitchCell : Cell
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Of<SwitchCell, string>(nameof(Text));
        public static readonly BindableProperty OnProperty = BindableProperty.Of<SwitchCell, bool>(nameof(On), false, BindingMode.TwoWay);
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public bool On { get => (bool)GetValue(OnProperty); set => SetValue(OnProperty, value); }
    }

    public abstract class TableSectionBase : BindableObject
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Of<TableSectionBase, string>(nameof(Title));
        protected TableSectionBase() { }
        protected TableSectionBase(string title) { Title = title; }
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    }

    public abstract class TableSectionBase<T> : TableSectionBase, IEnumerable<T> where T : BindableObject
    {
        readonly List<T> _items = new List<T>();
        protected TableSectionBase() { }
        protected TableSectionBase(string title) : base(title) { }
        public int Count => _items.Count;
        /// <summary>
        /// Add and Clear raise no collection-change notification, unlike Xamarin.Forms, whose table
        /// sections are observable collections.
        /// </summary>
        public void Add(T item) { _items.Add(item); Adopt(item); }
        public void Clear() => _items.Clear();
        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        internal override IEnumerable<BindableObject> LogicalKids => _items;
    }

    public sealed class TableSection : TableSectionBase<Cell>
    {
        public TableSection() { }
        public TableSection(string title) : base(title) { }
    }

    public sealed class TableRoot : TableSectionBase<TableSection>
    {
        public TableRoot() { }
    }

    public class TableView : View
    {
        TableRoot _root;
        public TableRoot Root { get => _root; set { _root = value; Adopt(value); } }
        public TableIntent Intent { get; set; }
        public bool HasUnevenRows { get; set; }
        internal override IEnumerable<BindableObject> LogicalKids { get { if (_root != null) yield return _root; } }
    }

    public class ElementTemplate
    {
        readonly Func<object> _create;
        internal readonly List<KeyValuePair<BindableProperty, object>> Values = new List<KeyValuePair<BindableProperty, object>>();
        internal readonly List<KeyValuePair<BindableProperty, BindingBase>> Bindings = new List<KeyValuePair<BindableProperty, BindingBase>>();
        internal ElementTemplate(Func<object> create) { _create = create; }

        /// <summary>Creates the content, then applies the template's values and bindings.</summary>
        public object CreateContent()
        {
            var o = _create();
            if (o is BindableObject b)
            {
                foreach (var v in Values) b.SetValue(v.Key, v.Value);
                foreach (var v in Bindings) b.SetBinding(v.Key, v.Value);
            }
            return o;
        }
    }

    public class DataTemplate : ElementTemplate
    {
        public DataTemplate(Type type) : base(() => Activator.CreateInstance(type)) { }
        public void SetValue(BindableProperty property, object value)
        {
            Values.RemoveAll(v => v.Key == property);
            Values.Add(new KeyValuePair<BindableProperty, object>(property, value));
        }
        public void SetBinding(BindableProperty property, string path)
        {
            Bindings.RemoveAll(v => v.Key == property);
            Bindings.Add(new KeyValuePair<BindableProperty, BindingBase>(property, new Binding(path)));
        }
    }

    public abstract class ItemsView<TVisual> : View where TVisual : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsView<TVisual>), null);
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get; set; }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem) { SelectedItem = selectedItem; }
        public object SelectedItem { get; }
    }

    /// <summary>
    /// Carries no data, unlike Xamarin.Forms, whose ItemTappedEventArgs give the group and the
    /// tapped item.
    /// </summary>
    public class ItemTappedEventArgs : EventArgs { }

    public class ListView : ItemsView<Cell>
    {
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object),
            typeof(ListView), null, BindingMode.OneWayToSource, null,
            (b, o, n) => ((ListView)b).ItemSelected?.Invoke(b, new SelectedItemChangedEventArgs(n)));

        object _header;
        DataTemplate _headerTemplate;
        Element _headerElement;
        // cells are made when the list is shown, one per item (and per group header), and kept while the item is there
        readonly Dictionary<object, Cell> _cells = new Dictionary<object, Cell>(RefEq.Instance);
        readonly Dictionary<object, Cell> _groupCells = new Dictionary<object, Cell>(RefEq.Instance);

        public ListView() { }
        /// <summary>
        /// The caching strategy is ignored: cells are kept per item in _cells whatever is passed,
        /// whereas Xamarin.Forms recycles cells under RecycleElement.
        /// </summary>
        public ListView(ListViewCachingStrategy strategy) { }

        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public bool HasUnevenRows { get; set; }
        public Color SeparatorColor { get; set; }
        public bool IsPullToRefreshEnabled { get; set; }
        public bool IsGroupingEnabled { get; set; }
        public DataTemplate GroupHeaderTemplate { get; set; }
        public object Header { get => _header; set { if (!Equals(_header, value)) { _header = value; UpdateHeader(); } } }
        public DataTemplate HeaderTemplate { get => _headerTemplate; set { if (_headerTemplate != value) { _headerTemplate = value; UpdateHeader(); } } }

        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        internal Element HeaderElement => _headerElement;

        void UpdateHeader()
        {
            Element e = null;
            // Without a HeaderTemplate, a Header that is itself a view is still wrapped in a Label
            // showing its ToString text; Xamarin.Forms shows such a view directly as the header.
            if (_header != null && _headerTemplate != null)
            {
                e = (Element)_headerTemplate.CreateContent();
                e.BindingContext = _header;
            }
            else if (_header != null) e = new Label { Text = _header.ToString() };
            _headerElement = e;
            if (e != null) e.Parent = this;
        }

        internal sealed class Row
        {
            public object Item;
            public Cell Cell;
            public bool IsGroupHeader;
        }

        /// <summary>The rows as the list shows them now (group header, then its items), making the cells it lacks.</summary>
        internal List<Row> Rows()
        {
            var rows = new List<Row>();
            var seen = new HashSet<object>(RefEq.Instance);
            foreach (var x in ItemsSource ?? Enumerable.Empty<object>())
            {
                if (IsGroupingEnabled && x is IEnumerable group && !(x is string))
                {
                    rows.Add(new Row { Item = x, IsGroupHeader = true, Cell = CellFor(_groupCells, x, GroupHeaderTemplate) });
                    foreach (var y in group)
                    {
                        seen.Add(y);
                        rows.Add(new Row { Item = y, Cell = CellFor(_cells, y, ItemTemplate) });
                    }
                }
                else
                {
                    seen.Add(x);
                    rows.Add(new Row { Item = x, Cell = CellFor(_cells, x, ItemTemplate) });
                }
            }
            foreach (var k in _cells.Keys.Where(k => !seen.Contains(k)).ToList()) _cells.Remove(k);
            var groups = new HashSet<object>(rows.Where(r => r.IsGroupHeader).Select(r => r.Item), RefEq.Instance);
            foreach (var k in _groupCells.Keys.Where(k => !groups.Contains(k)).ToList()) _groupCells.Remove(k);
            return rows;
        }

        Cell CellFor(Dictionary<object, Cell> cache, object item, DataTemplate template)
        {
            var key = item ?? RefEq.Null;
            if (cache.TryGetValue(key, out var cell)) return cell;
            cell = template?.CreateContent() as Cell ?? new TextCell { Text = item?.ToString() };
            cell.Parent = this;
            cell.BindingContext = item;
            return cache[key] = cell;
        }

        /// <summary>A user's tap on an item's row: selects the item (ItemSelected even when it was selected), the cell's Tapped, then ItemTapped.</summary>
        internal void NotifyRowTapped(Row row)
        {
            SetValueCore(SelectedItemProperty, row.Item, raiseOnEqual: true);
            row.Cell?.SendTapped();
            ItemTapped?.Invoke(this, new ItemTappedEventArgs());
        }

        sealed class RefEq : IEqualityComparer<object>
        {
            public static readonly RefEq Instance = new RefEq();
            public static readonly object Null = new object();
            public new bool Equals(object a, object b) => ReferenceEquals(a, b) || a is ValueType && a.Equals(b);
            public int GetHashCode(object o) => o is ValueType ? o.GetHashCode() : RuntimeHelpers.GetHashCode(o);
        }
    }
}
