using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus
{
    /// <summary>
    /// The area byte of an OPEN_DB statement (its fourth operand): the regular code of the area opened, as
    /// <see cref="Area"/> numbers it (the current DB, an IEC timer's instance, the instance DB, a multi-instance).
    /// </summary>
    internal enum AddressType : byte
    {
        AREA_ACTUAL_DB = Area.DB,
        IEC_TIMER = Area.Timer,
        AREA_DI = Area.AREA_DI,
        AREA_INSTANCE = Area.AREA_INSTANCE,
    }
}
