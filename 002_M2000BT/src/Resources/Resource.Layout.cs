// Layout ids that the Android build generates into Resource.Designer.cs from Resources/layout.
namespace m2000bt.Droid
{
    public partial class Resource
    {
        public class Layout
        {
            /// <summary>
            /// Must equal the build's generated ids; MainActivity passes both to Forms.
            /// </summary>
            public const int Tabbar = 2130903040;
            public const int Toolbar = 2130903041;
        }
    }
}
