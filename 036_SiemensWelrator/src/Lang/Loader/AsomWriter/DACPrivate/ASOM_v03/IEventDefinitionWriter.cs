namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03
{
    /// <summary>
    /// Writes an event definition of the AS object model (version 3): adds event class, reaction without OB and buffered events.
    /// </summary>
    public interface IEventDefinitionWriter : ASOM_v01.IEventDefinitionWriter
    {
        IDataAccessResult SetEventClassNumber(byte eventClassNumber);

        IDataAccessResult SetReactionWithoutOB(Reaction reaction);

        IDataAccessResult SetMaxBufferedEvents(byte maxBufferedEvents);
    }
}
