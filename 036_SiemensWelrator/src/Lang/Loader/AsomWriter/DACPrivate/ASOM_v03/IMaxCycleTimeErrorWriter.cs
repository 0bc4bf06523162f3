namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03
{
    /// <summary>
    /// Writes the maximum-cycle-time error event of the AS object model (version 3).
    /// </summary>
    public interface IMaxCycleTimeErrorWriter : IEventDefinitionWriter
    {
        IDataAccessResult AddLink(ASOM_v01.IASObjectSimpleWriter linkedObject);
    }
}
