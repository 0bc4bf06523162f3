using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Interface.Plain
{
    /// <summary>
    /// The destination types of the plain tree's pins that the checks tell apart: the I/O address of a communication
    /// block (LADDR) is a hardware identifier.
    /// </summary>
    internal static class PlainDestInfo
    {
        public const TypeClass Laddr = TypeClass.HW_IO;
    }
}
