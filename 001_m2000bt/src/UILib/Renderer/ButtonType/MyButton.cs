/*
 * Button subclasses carrying two image path strings stored by setPathsImage; the blue and gray
 * subtypes add no members.
 */
namespace m2000bt.UILib.Renderer.ButtonType
{
    public class MyButton : Xamarin.Forms.Button
    {
		public string _pathImgUp;
		public string _pathImgDown;

		public void setPathsImage(string pathImageUp, string pathImageDown)
		{
			_pathImgUp = pathImageUp;
			_pathImgDown = pathImageDown;
		}
    }

	public class MyButtonBlue : MyButton
	{

	}

	public class MyButtonGray : MyButton
	{

	}
}
