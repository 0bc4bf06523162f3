using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.ConstantValueHandling
{
    /// <summary>
    /// Constant value information interface for a structured type constant
    /// (DT, LTOD, DTL, STRING, WSTRING, ANY, POINTER, ARRAY, STRUCT or UDT constant).
    /// </summary>
    public interface IStructuredConstantValueInfo :
        IConstantValueInfo
    {
        /// <summary>
        /// For a DT constant the date-and-time interpretation, otherwise null.
        /// </summary>
        S7DateLTime DateAndLTimeVal { get; }

        /// <summary>
        /// For a DT constant the date-and-time interpretation, otherwise null.
        /// </summary>
        S7DateTime DateAndTimeVal { get; }

        /// <summary>
        /// For an ANY constant the Any interpretation, otherwise null.
        /// </summary>
        S7Any AnyVal { get; }

        /// <summary>
        /// For a Pointer constant the Pointer interpretation, otherwise null.
        /// </summary>
        S7Pointer PointerVal { get; }
    }
}
