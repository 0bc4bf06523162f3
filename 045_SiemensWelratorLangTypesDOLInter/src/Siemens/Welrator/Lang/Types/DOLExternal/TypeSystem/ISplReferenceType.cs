namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// A reference type (REF_TO): the type it refers to is ReferencedType.
    /// </summary>
    public interface ISplReferenceType : ISplSwType
    {
        ISplSwType ReferencedType { get; }
    }
}
