// Stand-in for XamForms.Controls.Calendar written for this project: SelectedDate (two-way) kept in step with a DatePicker, which is what the screen shows.
using System;
using Xamarin.Forms;

namespace XamForms.Controls
{
    public class Calendar : ContentView
    {
        public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?),
            typeof(Calendar), null, BindingMode.TwoWay, null, (b, o, n) => ((Calendar)b).ShowDate());

        readonly DatePicker _picker = new DatePicker();

        public Calendar()
        {
            _picker.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(DatePicker.Date)) SelectedDate = _picker.Date; };
            Content = new StackLayout { Children = { MonthNavigationLayout, _picker } };
        }

        void ShowDate() { if (SelectedDate.HasValue) _picker.Date = SelectedDate.Value; }

        public DateTime? SelectedDate { get => (DateTime?)GetValue(SelectedDateProperty); set => SetValue(SelectedDateProperty, value); }
        public StackLayout MonthNavigationLayout { get; } = new StackLayout();

        /// <summary>
        /// These properties, like StartDate, are only stored here. No month grid is drawn, so
        /// unlike XamForms' calendar, none of them changes what is shown.
        /// </summary>
        public Color SelectedBackgroundColor { get; set; }
        public Color SelectedBorderColor { get; set; }
        public int SelectedBorderWidth { get; set; }
        public Color WeekdaysBackgroundColor { get; set; }
        public Color WeekdaysTextColor { get; set; }
        public double WeekdaysFontSize { get; set; }
        public Color TitleLabelTextColor { get; set; }
        public Color TitleLeftArrowTextColor { get; set; }
        public Color TitleLeftArrowBackgroundColor { get; set; }
        public Color TitleRightArrowTextColor { get; set; }
        public Color TitleRightArrowBackgroundColor { get; set; }
        public Color DatesBackgroundColorOutsideMonth { get; set; }
        public Color DatesBackgroundColor { get; set; }
        public bool EnableTitleMonthYearView { get; set; }
        public DayOfWeek StartDay { get; set; }
        public DateTime StartDate { get; set; }
        public Color BorderColor { get; set; }
        public int BorderWidth { get; set; }
    }
}

namespace XamForms.Controls.Droid
{
    public static class Calendar
    {
        public static void Init() { }
    }
}
