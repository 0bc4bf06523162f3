namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal
{
    /// <summary>
    /// Moves one entity of a PLC's content between its entity description and a destination; a
    /// factory creates it for one kind of destination.
    /// </summary>
    public interface VelvoTroEntityProvider
    {
        /// <summary>
        /// The id of the provider, telling its entity data apart from that of the others.
        /// </summary>
        string ProviderId { get; }
    }
}
