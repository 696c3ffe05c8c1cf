// The partial that the XAML build generates from App.xaml (x:Class="m2000bt.App", empty resources): no XAML compiler here.
namespace m2000bt
{
    public partial class App
    {
        private void InitializeComponent()
        {
        }
    }
}
