namespace Siemens.Welrator.Lang.IPI.DOLExternal
{
    /// <summary>
    /// The plc structure type change reason, as its users build and read it.
    /// </summary>
    public class PlcStructureTypeChangeReason
    {
    }
}
