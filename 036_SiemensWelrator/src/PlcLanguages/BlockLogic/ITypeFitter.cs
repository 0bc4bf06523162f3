/*
 * Picks a TypeClass for a CPU class, from either one type with a display name or a set of types,
 * limited to the allowed types.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public interface ITypeFitter
    {
        /// <summary>
        /// Two flags narrow the choice: whether only input types are allowed, and whether the PLC
        /// is a 1200 at V4.1 or higher.
        /// </summary>
        TypeClass FindFittingType(PlcScope cpuClass, string displayName, TypeClass type, TypeClass[] allowedTypes, bool allowOnlyInputType, bool isPlc1200V4_1OrHigher);
        TypeClass FindFittingType(PlcScope cpuClass, TypeClass[] types, TypeClass[] allowedTypes, bool allowOnlyInputTypes, bool isPlc1200V4_1OrHigher);
    }
}
