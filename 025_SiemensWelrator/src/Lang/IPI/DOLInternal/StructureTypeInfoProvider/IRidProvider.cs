namespace Siemens.Welrator.Lang.IPI.DOLInternal.StructureTypeInfoProvider
{
    /// <summary>
    /// Gives the runtime ids (RIDs) of the types of a structure.
    /// </summary>
    public interface IRidProvider
    {
    }
}
