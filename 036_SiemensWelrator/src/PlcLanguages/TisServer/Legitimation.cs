namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The protection level (legitimation) a TiS device grants the connection, as ITisDevice names
    /// it; no caller names a level.
    /// </summary>
    public enum Legitimation
    {
    }
}
