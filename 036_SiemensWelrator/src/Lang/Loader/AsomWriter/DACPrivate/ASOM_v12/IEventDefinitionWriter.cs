namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v12
{
    /// <summary>
    /// Writes an event definition of the AS object model (version 12): adds the task group the event's OB runs in
    /// (on controllers with several cores).
    /// </summary>
    public interface IEventDefinitionWriter : ASOM_v03.IEventDefinitionWriter
    {
        IDataAccessResult SetTaskGroupName(string taskGroupName);
    }
}
