namespace Siemens.Welrator.Lang.CrossReference.DOLExternal
{
    /// <summary>
    /// How a cross-referenced item is accessed at one location.
    /// </summary>
    [Siemens.Welrator.Lang.Infrastructure.ComponentContracts.PublicUse]
    public enum CrossRefAccessKind
    {
        None = 0,
        Read,
        Write,
        ReadWrite,
        NOA_UNDEFINED = None,
        NOA_READ = Read,
        NOA_WRITE = Write,
        NOA_READWRITE = ReadWrite,
    }
}
