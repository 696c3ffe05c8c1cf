/*
 * Shows a waiting screen while a badge read is in progress: a picture, a spinning activity
 * indicator and a label whose text follows the view model's CountValue. The whole layout is
 * assigned directly to Content. The view model is created with the page's Navigation after all the
 * controls exist, so the CountValue binding resolves as soon as BindingContext is set.
 */
using m2000bt.UILib.Renderer.ButtonType;
using Xamarin.Forms;
using m2000bt.View._Base;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers;
using m2000bt.Model;
using Xamarin.Forms.Xaml;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers
{
    /// <summary>
    /// Page contenant la vue du Barre de progression
    /// </summary>
    public class EcranTempsVw : BasePageFooter
    {
        /// <summary>
        /// Public so other code can reach the screen's view model. CleanupPage checks it for null
        /// before use.
        /// </summary>
        public EcranTempsVwMdl _viewmodel;

        /// <summary>
        /// Constructeur.
        /// </summary>
        public EcranTempsVw()
        {
            Title = FicLangue.S_Lecturebadge;

            // Spacing of 50 separates the empty layout, the image, the indicator and the label
            // vertically.
            StackLayout _layout = new StackLayout { Padding = new Thickness(0, 20, 0, 0), BackgroundColor = Color.FromHex("#204474"), VerticalOptions = LayoutOptions.FillAndExpand, Spacing = 50};
            StackLayout _layoutRefresh = new StackLayout {  };
            var _phone = new Image { Aspect = Aspect.AspectFit, Source = "ic_sendCommandDouble.png" };
            // Indicator scale per platform: Android 1.0 and iOS 3. Any other platform keeps the
            // default of 1.
            double scale_indicator = 1;
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    scale_indicator = 1.0;
                    break;
                case Device.iOS:
                    scale_indicator = 3;
                    break;
            }
            // The indicator starts running and visible, and nothing in this page stops it.
            ActivityIndicator ai = new ActivityIndicator
            {
                IsEnabled = true,
                IsVisible = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Color = Color.Red,
                Scale = scale_indicator,
                IsRunning = true
            };
            
            Label label = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.End,
                VerticalTextAlignment = TextAlignment.End,
                TextColor = Color.White,
                FontSize = 20, FontAttributes = FontAttributes.Bold, Text = FicLangue.S_Question57,
                
            };
            // The initial text from FicLangue is overwritten by CountValue once the view model
            // becomes the BindingContext.
            label.SetBinding(Label.TextProperty, "CountValue");

            _layout.Children.Add(_layoutRefresh);
            
            _layout.Children.Add(_phone);
            _layout.Children.Add(ai);
            _layout.Children.Add(label);
            


            // The page content is set directly, so whatever was shown before is replaced by this
            // layout.
            Content = _layout;

            _viewmodel = new EcranTempsVwMdl(Navigation);
            BindingContext = _viewmodel;

        }

        /// <summary>
        /// Releases the view model's resources when the page is cleaned up. It does nothing if no
        /// view model is present.
        /// </summary>
        public override void CleanupPage()
        {
            if (_viewmodel != null)
            {
                _viewmodel.cleanUp();
            }
        }

    }
}
