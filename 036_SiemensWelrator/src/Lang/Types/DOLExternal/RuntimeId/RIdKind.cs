namespace Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId
{
    /// <summary>
    /// What a runtime id (RID) identifies, as its readers name it.
    /// </summary>
    public enum RIdKind
    {
        Other,
        Type,
        Block,
        Local,
        Section,
        Struct,
        StructOrSection,
        StructureDescriptor,
        LibraryType,
        LibraryStruct,
        ETI,
        NonMMCElementaryType
    }
}
