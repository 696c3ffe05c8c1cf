// Stand-in for Xamarin.Forms written for this project: the Xaml namespace, which the app imports without using anything from it
// (App.xaml has no XAML compiler here): one type so that the using compiles.
namespace Xamarin.Forms.Xaml
{
    [System.AttributeUsage(System.AttributeTargets.Assembly | System.AttributeTargets.Module | System.AttributeTargets.Class)]
    public sealed class XamlCompilationAttribute : System.Attribute { }
}
