/*
 * Lays out a ContentPage as three grid rows: a header, a scrolling body and a footer. Subclasses
 * call setHeaderChildren and setFooterChildren with explicit heights and setContentChildren with
 * the body view, which is wrapped in the page's single ScrollView. The wizard pages call the
 * header first, then the content, then the footer. CleanupPage is an empty virtual hook that those
 * pages override.
 */
using System.Linq;
using m2000bt.Model;
using m2000bt.Model.Interface;
using Xamarin.Forms;

namespace m2000bt.View._Base
{
    public class BasePageHeaderFooter : ContentPage, IPageLifetime
    {
        public Grid _layout;
        private ScrollView _scrollview;

        public BasePageHeaderFooter()
        {
            _layout = new Grid
            {
                Padding = new Thickness(0, 0, 0, 0),
                BackgroundColor = Color.FromHex("#204474"),
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition {Height = new GridLength(90, GridUnitType.Star)},
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
                    new RowDefinition {Height = new GridLength(90)},

                },
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},

                },
            };
            _scrollview = new ScrollView();

            Content = _layout;

        }

        
        public void setHeaderChildren(Xamarin.Forms.View view, double height)
        {
            _layout.Children.Add(view, 0, 1, 0, 1);
            // The proportional 90-star row becomes an absolute height, for example 210 units for
            // the general wizard step.
            _layout.RowDefinitions.ElementAt(0).Height = height;
        }

        public void setFooterChildren(Xamarin.Forms.View view, double height)
        {
            _layout.Children.Add(view, 0, 1, 2, 3);
            _layout.RowDefinitions.ElementAt(2).Height = height;
        }


        public void setContentChildren(Xamarin.Forms.View view)
        {
            // When exactly one child is present, the ScrollView is removed before being added
            // again. In the wizard pages that child is the header placed just before, so Remove
            // finds no ScrollView and leaves the grid unchanged.
            if (_layout.Children.Count == 1)
            {
                _layout.Children.Remove(_scrollview);
            }
            _scrollview.Content = view;
            // The ScrollView goes in the middle star row, so the body takes whatever height the
            // fixed header and footer leave.
            _layout.Children.Add(_scrollview, 0, 1, 1, 2);
        }

        public virtual void CleanupPage()
        {

        }
     
    }
}
