/*
 * Collects the app's color palette as "#RRGGBB" hex strings. They are grouped into brand tones, a
 * light secondary color, and up/down gradient and text pairs for blue, gray and red buttons.
 */
namespace m2000bt.Model.Constantes
{
    public  static class Color_Cst
    {
        //Zenvinix
        public const string PrimaryZenvinix = "#204474"; // e.g. toolbar color
        public const string secondZenvinix = "#006DB9";
        public const string thirdZenvinix = "#2A638B";

        public const string PrimaryZenvinixLight = "#003C8E";

        public const string ContrastZenvinix1 = "#806500";
        public const string ContrastZenvinix2 = "#813100";
        public const string SecondaryColor = "#F6F9FD"; // either a background color for 
                                                        // a view or text color for the toolbar,
                                                        // or maybe something else, you decide

        public const string PrimaryZenvinixDark = "#002454"; // e.g. toolbar color


        /// <summary>
        /// The down pair is one step darker than the up pair: its first stop, #002454, is the same
        /// as the up pair's second stop, and it then darkens to #000434.
        /// </summary>
        public const string ButtonBlueGradiantDownColor1 = "#002454";
        public const string ButtonBlueGradiantDownColor2 = "#000434";

        public const string ButtonBlueGradiantUpColor1 = "#204474";
        public const string ButtonBlueGradiantUpColor2 = "#002454";

        public const string ButtonBlueTextUpColor = "#FFFFFF";
        public const string ButtonBlueTextDownColor = "#606060";


        /// <summary>
        /// The same overlap applies here: the up pair's second stop and the down pair's first stop
        /// are both #C0C4C4.
        /// </summary>
        public const string ButtonGrayGradiantDownColor1 = "#C0C4C4";
        public const string ButtonGrayGradiantDownColor2 = "#A0A4A4";

        public const string ButtonGrayGradiantUpColor1 = "#F0F4F4";
        public const string ButtonGrayGradiantUpColor2 = "#C0C4C4";

        /// <summary>
        /// Gray button text uses the brand blues #204474 and #002454 instead of white.
        /// </summary>
        public const string ButtonGrayTextUpColor = "#204474";
        public const string ButtonGrayTextDownColor = "#002454";

        /// <summary>
        /// Red defines only an up gradient, with no down pair or text colors.
        /// </summary>
        public const string ButtonRedGradiantUpColor1 = "#F00000";
        public const string ButtonRedGradiantUpColor2 = "#C00000";

    }
}
