namespace m2000bt.UILib.Renderer.ButtonType
{
    public class MyButton : Xamarin.Forms.Button
    {
		public string _pathImgUp;
		public string _pathImgDown;

		public void setPathsImage(string pathUp, string pathDown)
		{
			_pathImgUp = pathUp;
			_pathImgDown = pathDown;
		}
    }

	public class MyButtonBlue : MyButton
	{

	}

	public class MyButtonGray : MyButton
	{

	}
}
