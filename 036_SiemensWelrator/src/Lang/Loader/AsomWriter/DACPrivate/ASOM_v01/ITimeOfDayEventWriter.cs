namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01
{
    /// <summary>
    /// Writes a time-of-day event of the AS object model (version 1).
    /// </summary>
    public interface ITimeOfDayEventWriter : IEventDefinitionWriter
    {
    }
}
