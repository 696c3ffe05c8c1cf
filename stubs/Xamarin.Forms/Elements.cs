// Stand-in for Xamarin.Forms written for this project: the element tree, views and layouts.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Xamarin.Forms
{
    public class Element : BindableObject
    {
        public Element Parent { get; set; }
    }

    public class FocusEventArgs : EventArgs { }

    public class VisualElement : Element
    {
        INavigation _navigation;
        /// <summary>A proxy resolving at call time, so that it works when captured before the element is parented.</summary>
        public INavigation Navigation => _navigation ?? (_navigation = new NavigationProxy(this));

        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Of<VisualElement, bool>(nameof(IsVisible), true);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Of<VisualElement, bool>(nameof(IsEnabled), true);
        public static readonly BindableProperty IsFocusedProperty = BindableProperty.Of<VisualElement, bool>(nameof(IsFocused), false, BindingMode.OneWayToSource);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Of<VisualElement, Color>(nameof(BackgroundColor));
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Of<VisualElement, double>(nameof(HeightRequest), -1d);
        public static readonly BindableProperty WidthRequestProperty = BindableProperty.Of<VisualElement, double>(nameof(WidthRequest), -1d);

        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public bool IsFocused => (bool)GetValue(IsFocusedProperty);
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
        public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
        public double Opacity { get; set; } = 1;
        public double Scale { get; set; } = 1;

        public event EventHandler<FocusEventArgs> Focused;

        internal void SetFocused(bool focused)
        {
            if (IsFocused == focused) return;
            SetValueCore(IsFocusedProperty, focused);
            // Losing focus raises no event in this stub; Xamarin.Forms raises Unfocused in that
            // case.
            if (focused) Focused?.Invoke(this, new FocusEventArgs());
        }
    }

    public interface IGestureRecognizer { }

    public sealed class TapGestureRecognizer : Element, IGestureRecognizer
    {
        public int NumberOfTapsRequired { get; set; } = 1;
        public event EventHandler Tapped;
        internal void SendTapped(View sender) => Tapped?.Invoke(sender, EventArgs.Empty);
    }

    public class View : VisualElement
    {
        public LayoutOptions HorizontalOptions { get; set; }
        public LayoutOptions VerticalOptions { get; set; }
        public Thickness Margin { get; set; }
        public IList<IGestureRecognizer> GestureRecognizers { get; } = new List<IGestureRecognizer>();
    }

    /// <summary>Children list that parents what is added to it.</summary>
    public class ElementCollection<T> : Collection<T> where T : BindableObject
    {
        readonly BindableObject _owner;
        internal ElementCollection(BindableObject owner) { _owner = owner; }
        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); _owner.Adopt(item); }
    }

    public abstract class Layout : View
    {
        public Thickness Padding { get; set; }
    }

    public abstract class Layout<T> : Layout where T : View
    {
        protected Layout() { Children = MakeChildren(); }
        internal virtual IList<T> MakeChildren() => new ElementCollection<T>(this);
        public IList<T> Children { get; }
        internal override IEnumerable<BindableObject> LogicalKids => Children;
    }

    public class StackLayout : Layout<View>
    {
        public double Spacing { get; set; } = 6;
    }

    public sealed class RowDefinition { public GridLength Height { get; set; } = new GridLength(1, GridUnitType.Star); }
    public sealed class ColumnDefinition { public GridLength Width { get; set; } = new GridLength(1, GridUnitType.Star); }
    public sealed class RowDefinitionCollection : List<RowDefinition> { }
    public sealed class ColumnDefinitionCollection : List<ColumnDefinition> { }

    public class Grid : Layout<View>
    {
        public static readonly BindableProperty RowProperty = BindableProperty.Of<Grid, int>("Row");
        public static readonly BindableProperty ColumnProperty = BindableProperty.Of<Grid, int>("Column");

        public static int GetRow(BindableObject bindable) => (int)bindable.GetValue(RowProperty);
        public static void SetRow(BindableObject bindable, int value) => bindable.SetValue(RowProperty, value);
        public static int GetColumn(BindableObject bindable) => (int)bindable.GetValue(ColumnProperty);

        public interface IGridList<T> : IList<T> where T : View
        {
            void Add(View view, int left, int right, int top, int bottom);
        }

        sealed class GridList : ElementCollection<View>, IGridList<View>
        {
            public GridList(Grid owner) : base(owner) { }
            /// <summary>
            /// right and bottom are ignored and nothing is validated, so every view spans one cell;
            /// Xamarin.Forms sets ColumnSpan to right minus left and RowSpan to bottom minus top,
            /// and throws when an edge is negative or right or bottom is not past its start.
            /// </summary>
            public void Add(View view, int left, int right, int top, int bottom)
            {
                view.SetValue(ColumnProperty, left);
                view.SetValue(RowProperty, top);
                Add(view);
            }
        }

        internal override IList<View> MakeChildren() => new GridList(this);
        public new IGridList<View> Children => (IGridList<View>)base.Children;
        public RowDefinitionCollection RowDefinitions { get; set; } = new RowDefinitionCollection();
        public ColumnDefinitionCollection ColumnDefinitions { get; set; } = new ColumnDefinitionCollection();
        public double RowSpacing { get; set; } = 6;
        public double ColumnSpacing { get; set; } = 6;
    }

    public class ContentView : Layout
    {
        View _content;
        public View Content { get => _content; set { _content = value; Adopt(value); } }
        internal override IEnumerable<BindableObject> LogicalKids { get { if (_content != null) yield return _content; } }
    }

    public class ScrollView : ContentView { }
}
