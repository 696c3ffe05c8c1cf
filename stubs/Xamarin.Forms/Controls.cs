// Stand-in for Xamarin.Forms written for this project: the controls (labels, buttons, entries, pickers...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public class Label : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Of<Label, string>(nameof(Text));
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public double FontSize { get; set; } = 14;
        public Color TextColor { get; set; }
        public FontAttributes FontAttributes { get; set; }
        public TextAlignment HorizontalTextAlignment { get; set; }
        public TextAlignment VerticalTextAlignment { get; set; }
    }

    public class Button : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Of<Button, string>(nameof(Text));
        public static readonly BindableProperty CommandProperty = BindableProperty.Of<Button, ICommand>(nameof(Command));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Of<Button, object>(nameof(CommandParameter));
        public static readonly BindableProperty ImageProperty = BindableProperty.Of<Button, FileImageSource>(nameof(Image));

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public FileImageSource Image { get => (FileImageSource)GetValue(ImageProperty); set => SetValue(ImageProperty, value); }
        public ButtonContentLayout ContentLayout { get; set; }
        public Color TextColor { get; set; }
        public double FontSize { get; set; } = 14;
        public event EventHandler Clicked;

        internal void SendClicked()
        {
            Command?.Execute(CommandParameter);
            Clicked?.Invoke(this, EventArgs.Empty);
        }

        public sealed class ButtonContentLayout
        {
            public enum ImagePosition { Left, Right }
            /// <summary>
            /// Both arguments are dropped in this stub, and the enum has only Left and Right; in
            /// Xamarin.Forms the class keeps them as its Position and Spacing, and ImagePosition
            /// also has Top and Bottom.
            /// </summary>
            public ButtonContentLayout(ImagePosition position, double spacing) { }
        }
    }

    public class Entry : View
    {
        public Keyboard Keyboard { get; set; } = Keyboard.Default;
        public static readonly BindableProperty TextProperty = BindableProperty.Of<Entry, string>(nameof(Text), null, BindingMode.TwoWay);
        public static readonly BindableProperty IsPasswordProperty = BindableProperty.Of<Entry, bool>(nameof(IsPassword));
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Of<Entry, string>(nameof(Placeholder));
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public bool IsPassword { get => (bool)GetValue(IsPasswordProperty); set => SetValue(IsPasswordProperty, value); }
        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
        public Color TextColor { get; set; }
        public double FontSize { get; set; } = 14;
        public FontAttributes FontAttributes { get; set; }
        public TextAlignment HorizontalTextAlignment { get; set; }
    }

    public class Switch : View
    {
        public static readonly BindableProperty IsToggledProperty = BindableProperty.Of<Switch, bool>(nameof(IsToggled), false, BindingMode.TwoWay);
        public bool IsToggled { get => (bool)GetValue(IsToggledProperty); set => SetValue(IsToggledProperty, value); }
    }

    public class Picker : View
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Of<Picker, IList>(nameof(ItemsSource), null, BindingMode.OneWay, p => p.ItemsSourceChanged());
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Of<Picker, int>(nameof(SelectedIndex), -1,
            BindingMode.TwoWay, p => p.UpdateSelectedItem(), (p, v) => Math.Max(-1, Math.Min((int)v, p.Items.Count - 1)));
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Of<Picker, object>(nameof(SelectedItem), null, BindingMode.TwoWay, p => p.UpdateSelectedIndex());

        public Picker()
        {
            var items = new ObservableCollection<string>();
            items.CollectionChanged += (s, e) =>
            {
                int old = SelectedIndex;
                SetValueCore(SelectedIndexProperty, old);   // clamped to the new count
                if (SelectedIndex == old) UpdateSelectedItem();
            };
            Items = items;
        }

        /// <summary>
        /// Items can still be changed here while ItemsSource is set; Xamarin.Forms locks Items in
        /// that case and throws InvalidOperationException on a change.
        /// </summary>
        public IList<string> Items { get; }
        public IList ItemsSource { get => (IList)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public string Title { get; set; }
        public Color TextColor { get; set; }

        INotifyCollectionChanged _observed;

        void ItemsSourceChanged()
        {
            if (_observed != null) _observed.CollectionChanged -= OnSourceCollectionChanged;
            _observed = ItemsSource as INotifyCollectionChanged;
            if (_observed != null) _observed.CollectionChanged += OnSourceCollectionChanged;
            ResetItems();
        }

        void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => ResetItems();

        void ResetItems()
        {
            if (ItemsSource == null) return;
            Items.Clear();
            // This stub has no ItemDisplayBinding, so each item is shown as its ToString(), and a
            // null item is shown as an empty string.
            foreach (var item in ItemsSource) Items.Add(item?.ToString() ?? "");
            UpdateSelectedItem();
        }

        void UpdateSelectedItem()
        {
            int i = SelectedIndex;
            var source = ItemsSource;
            SetValueCore(SelectedItemProperty, i < 0 ? null : source != null ? (i < source.Count ? source[i] : null) : Items[i]);
        }

        void UpdateSelectedIndex()
            => SetValueCore(SelectedIndexProperty, ItemsSource != null ? ItemsSource.IndexOf(SelectedItem) : Items.IndexOf(SelectedItem as string));
    }

    public class DatePicker : View
    {
        public static readonly BindableProperty DateProperty = BindableProperty.Of<DatePicker, DateTime>(nameof(Date), DateTime.Today,
            BindingMode.TwoWay, null, (p, v) => ((DateTime)v).Date);
        public DateTime Date { get => (DateTime)GetValue(DateProperty); set => SetValue(DateProperty, value); }
        public Color TextColor { get; set; }
    }

    public class TimePicker : View
    {
        public static readonly BindableProperty TimeProperty = BindableProperty.Of<TimePicker, TimeSpan>(nameof(Time), null, BindingMode.TwoWay);
        public TimeSpan Time { get => (TimeSpan)GetValue(TimeProperty); set => SetValue(TimeProperty, value); }
        public Color TextColor { get; set; }
    }

    public class Stepper : View
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Of<Stepper, double>(nameof(Value), 0d, BindingMode.TwoWay,
            null, (s, v) => Math.Max(s.Minimum, Math.Min(s.Maximum, (double)v)));
        public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        /// <summary>
        /// Minimum and Maximum are plain properties here, so changing them leaves the current Value
        /// as it is; in Xamarin.Forms they are bindable, and changing either one clamps Value into
        /// the new range.
        /// </summary>
        public double Minimum { get; set; }
        public double Maximum { get; set; } = 100;
        public double Increment { get; set; } = 1;
    }

    public class Image : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Of<Image, ImageSource>(nameof(Source));
        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public Aspect Aspect { get; set; }
    }

    public class ActivityIndicator : View
    {
        public Color Color { get; set; }
        public bool IsRunning { get; set; }
    }

    public class ProgressBar : View
    {
        /// <summary>
        /// Any double is kept as it is in this stub; in Xamarin.Forms the Progress property coerces
        /// the value into the range 0 to 1.
        /// </summary>
        public static readonly BindableProperty ProgressProperty = BindableProperty.Of<ProgressBar, double>(nameof(Progress));
        public double Progress { get => (double)GetValue(ProgressProperty); set => SetValue(ProgressProperty, value); }

        /// <summary>No animation here: the bar jumps to the value.</summary>
        public Task<bool> ProgressTo(double value, uint length, Easing easing)
        {
            Progress = value;
            return Task.FromResult(true);
        }
    }
}
