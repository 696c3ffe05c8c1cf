namespace m2000bt.Model.Interface
{
    /// <summary>
    /// This provides a common way of doing window specific clean up
    /// that we can explicitly call when we want to close a window
    /// rather than going up the stack and calling the App's OnSleep()
    /// which will lead to a lot of boilerplate clean up code if there's
    /// more than one window that requires clean up code to be executed
    /// </summary>
    public interface IPageLifetime
    {
        /// <summary>
        /// This is not called by the framework; the page owner has to invoke it explicitly when
        /// closing.
        /// </summary>
        void CleanupPage();
    }
}
