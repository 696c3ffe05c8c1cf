/*
 * Two Label subclasses that preset layout and text styling so pages can use uniformly styled
 * labels without setting these each time. Both fill and expand in their container, center text
 * vertically and share one text color; they differ only in horizontal text alignment and font
 * size.
 */
using Xamarin.Forms;

namespace m2000bt.UILib.Control
{
    public class MyLabelAlignCenter:Label
    {
        public MyLabelAlignCenter()
        {
            // Filling and expanding on both axes lets the text alignment settings below place the
            // text within the whole cell area.
            this.HorizontalOptions = LayoutOptions.FillAndExpand;
            this.VerticalOptions = LayoutOptions.FillAndExpand;
            this. VerticalTextAlignment = TextAlignment.Center;
            this.HorizontalTextAlignment = TextAlignment.Center;
            this.TextColor = Color.FromHex("#002454");
            this.FontSize = 15;
        }
    }
    /// <summary>
    /// Left-aligned variant with a smaller font, 13 rather than 15.
    /// </summary>
    public class MyLabelAlignLeft : Label
    {
        public MyLabelAlignLeft()
        {
            this.HorizontalOptions = LayoutOptions.FillAndExpand;
            this.VerticalOptions = LayoutOptions.FillAndExpand;
            this.VerticalTextAlignment = TextAlignment.Center;
            this.HorizontalTextAlignment = TextAlignment.Start;
            this.TextColor = Color.FromHex("#002454");
            this.FontSize = 13;
        }
    }
}
