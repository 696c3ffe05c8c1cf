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

    public struct Color
    {
        public double R { get; }
        public double G { get; }
        public double B { get; }
        public double A { get; }
        public Color(double r, double g, double b, double a = 1) { R = r; G = g; B = b; A = a; }
        static Color Rgb(int r, int g, int b, int a = 255) => new Color(r / 255.0, g / 255.0, b / 255.0, a / 255.0);

        public static Color FromHex(string hex)
        {
            var h = (hex ?? "").TrimStart('#');
            if (h.Length == 3 || h.Length == 4) h = string.Concat(Array.ConvertAll(h.ToCharArray(), c => new string(c, 2)));
            if (h.Length == 6) h = "FF" + h;
            if (h.Length != 8 || !uint.TryParse(h, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var v)) return default;
            return Rgb((int)(v >> 16) & 255, (int)(v >> 8) & 255, (int)v & 255, (int)(v >> 24));
        }

        public static Color Transparent => Rgb(255, 255, 255, 0);
        public static Color Black => Rgb(0, 0, 0);
        public static Color White => Rgb(255, 255, 255);
        public static Color WhiteSmoke => Rgb(245, 245, 245);
        public static Color Red => Rgb(255, 0, 0);
        public static Color Green => Rgb(0, 128, 0);
        public static Color DarkGreen => Rgb(0, 100, 0);
        public static Color Gray => Rgb(128, 128, 128);
        public static Color DarkGray => Rgb(169, 169, 169);
        public static Color DimGray => Rgb(105, 105, 105);
        public static Color LightGray => Rgb(211, 211, 211);

        public override string ToString() => $"#{(int)(A * 255):X2}{(int)(R * 255):X2}{(int)(G * 255):X2}{(int)(B * 255):X2}";
    }

    public struct Thickness
    {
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
        public static readonly LayoutOptions Start, Center, End, Fill, CenterAndExpand, EndAndExpand, FillAndExpand;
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
