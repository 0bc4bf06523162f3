namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The publication level values of the PLC languages, as PublicationProvider name them.
    /// </summary>
    public enum PublicationLevel
    {
        Internal,
        None,
        Private,
        Published,
        SYSTEM,
        System
    }
}
