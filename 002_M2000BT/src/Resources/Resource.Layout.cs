// Layout ids that the Android build generates into Resource.Designer.cs from Resources/layout (gaps.md 1.7).
namespace m2000bt.Droid
{
    public partial class Resource
    {
        public class Layout
        {
            public const int Tabbar = 2130903040;
            public const int Toolbar = 2130903041;
        }
    }
}
