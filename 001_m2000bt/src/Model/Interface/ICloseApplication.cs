namespace m2000bt.Model.Interface
{
    /// <summary>
    /// interface pour fermer l'application
    /// </summary>
    public interface ICloseApplication
    {
        /// <summary>
        /// This has the same signature as InterfaceFichierManipulation.closeApplication, so one
        /// class can satisfy both.
        /// </summary>
        void closeApplication();
    }
}
