namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal
{
    /// <summary>
    /// Identifies one instance of an entity of the PLC content (e.g. a block, an event, the target).
    /// </summary>
    public abstract class EntityInstanceId
    {
    }
}
