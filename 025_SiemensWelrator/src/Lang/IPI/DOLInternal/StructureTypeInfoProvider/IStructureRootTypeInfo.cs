namespace Siemens.Welrator.Lang.IPI.DOLInternal.StructureTypeInfoProvider
{
    /// <summary>
    /// The type information of a structure root (an instance data block or a typed structure).
    /// </summary>
    public interface IStructureRootTypeInfo
    {
    }
}
