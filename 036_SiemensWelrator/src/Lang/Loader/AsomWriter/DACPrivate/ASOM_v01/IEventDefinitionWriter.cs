namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01
{
    /// <summary>
    /// Writes an event definition of the AS object model (version 1): enable state and priority.
    /// </summary>
    public interface IEventDefinitionWriter : IASObjectSimpleWriter
    {
        IDataAccessResult SetEnableInitial(byte enableInitial);

        IDataAccessResult SetPriority(byte priority);

        IDataAccessResult SetThreshold(byte threshold);

        IDataAccessResult SetEventNumber(ushort eventNumber);

        IDataAccessResult SetLastUserModified(System.DateTime lastUserModified);
    }
}
