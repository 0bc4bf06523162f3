namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// The categories a type can belong to (see <see cref="ISplType.IsOfCategory"/>).
    /// </summary>
    public enum TypeCategory
    {
        None,
        ELEMENTARYTYPE,
    }
}
