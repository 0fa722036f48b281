namespace RenveNia
{
    /// <summary>
    /// Takes no arguments, so subscribers get only the completion signal and no result data.
    /// </summary>
    public delegate void DelegateSplashThreadFinished();
    public delegate void NewDocSelected();

    /// <summary>
    /// Declares the constants that are relevant for the complete application.
    /// </summary>
    public abstract class ELGARCONSTANTS
    {
        public const string RELEASEVERSION = " ";

    }
}
