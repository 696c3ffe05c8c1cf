// Stand-in for Xamarin.Forms written for this project: value types and enums (plain stored values).
using System;
using System.Globalization;

namespace Xamarin.Forms
{
    public enum GridUnitType { Absolute, Star }
    public enum TextAlignment { Start, Center, End }
    [Flags] public enum FontAttributes { Bold = 1, Italic = 2 }
    public enum Aspect { AspectFit }
    public enum TableIntent { Settings, Form }
    public enum ListViewCachingStrategy { RecycleElement }

    // Colours, margins, sizes and layout options are set by the app and read by nothing here: they hold no data.
    public struct Color
    {
        /// <summary>
        /// Returns default for any string, unlike Xamarin.Forms, which parses the hex; the named
        /// colours below are likewise all left at default.
        /// </summary>
        public static Color FromHex(string hex) => default;
        public static readonly Color Transparent, Black, White, WhiteSmoke, Red, Green, DarkGreen, Gray, DarkGray, DimGray, LightGray;
    }

    public struct Thickness
    {
        /// <summary>
        /// Arguments are dropped here and in GridLength's constructors, unlike Xamarin.Forms, which
        /// stores them.
        /// </summary>
        public Thickness(double uniform) { }
        public Thickness(double left, double top, double right, double bottom) { }
        public static implicit operator Thickness(double uniform) => new Thickness(uniform);
    }

    public struct GridLength
    {
        public GridLength(double value) { }
        public GridLength(double value, GridUnitType type) { }
        public static implicit operator GridLength(double absoluteValue) => new GridLength(absoluteValue);
    }

    public struct LayoutOptions
    {
        public static readonly LayoutOptions Start, Center, End, CenterAndExpand, EndAndExpand, FillAndExpand;
    }

    public class Keyboard
    {
        Keyboard() { }
        public static Keyboard Default { get; } = new Keyboard();
        public static Keyboard Numeric { get; } = new Keyboard();
    }

    public class Easing
    {
        Easing() { }
        public static readonly Easing Linear = new Easing();
    }

    public abstract class ImageSource : Element
    {
        public static ImageSource FromFile(string file) => new FileImageSource { File = file };
        public static implicit operator ImageSource(string source) => source == null ? null : FromFile(source);
    }

    public sealed class FileImageSource : ImageSource
    {
        public string File { get; set; }
        public static implicit operator FileImageSource(string file) => file == null ? null : new FileImageSource { File = file };
        public static implicit operator string(FileImageSource file) => file?.File;
        public override string ToString() => File;
    }
}
