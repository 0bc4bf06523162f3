namespace Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus
{
    /// <summary>
    /// The location of a native operand's slot, by its code.
    /// </summary>
    public enum Location
    {
    // Members the PLC languages name that this copy lacked (values follow the last one).
    Out = 0,
    Mem = 1,
    DBC = 2,
    DBW = 3,
    DBD = 4,
    DBX = 5,
    In = 6,
    }
}
