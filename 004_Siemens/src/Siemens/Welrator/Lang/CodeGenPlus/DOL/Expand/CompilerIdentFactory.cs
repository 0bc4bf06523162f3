/*
 * Static helpers that wrap type-system calls and ident constructors. The first three map a
 * TypeClass to a location, a bit size or an ISplSwType. The other four build constant,
 * virtual-resource, interface-access and native-indirect idents from the values they are given.
 * Each method forwards its arguments unchanged and keeps no state, so callers may call them in any
 * order.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// Creates the compiler idents of the plus expansion (constants, virtual resources, interface accesses and
    /// native indirect accesses), and gives the location and bit size of a type class as the type system maps them.
    /// </summary>
    internal static class CompilerIdentFactory
    {
        internal static Location TypeToLocation(TypeClass type)
        {
            // The location is whatever the type system's operand mapping returns; no check is made
            // here.
            return IIECPLTypeSystemExtensions.MapOperandTypeToLocation(type);
        }

        internal static uint TypeToBitSize(TypeClass type)
        {
            return type.TypeToBitsize();
        }

        internal static ISplSwType CreateSplSwType(TypeClass type)
        {
            return TypeSystemUtilities.CreateType(type);
        }

        internal static CompilerConstant CreateConstant(TypeClass dataType, long value, int refId)
        {
            // The type and value go into one CompilerInitInfo, while refId is handed to the
            // constant itself.
            return new CompilerConstant(new CompilerInitInfo(dataType, value), refId);
        }

        internal static CompilerVirtualResource CreateVirtualResource(ISplSwType type, int refId, uint number)
        {
            return new CompilerVirtualResource(type, refId, number);
        }

        internal static CompilerInterfaceAccess CreateInterfaceAccess(ISplSwType type, Section section, ParameterArea area,
            uint absOffset, int refId, bool isByteBool)
        {
            // Arguments pass through in order; isByteBool comes from the caller and is not derived
            // from the type here.
            return new CompilerInterfaceAccess(type, section, area, absOffset, refId, isByteBool);
        }

        internal static CompilerNativeIndirect CreateNativeIndirect(ISplSwType type, int refId, bool granted, bool typeSafe,
            uint constOffset)
        {
            return new CompilerNativeIndirect(type, refId, granted, typeSafe, constOffset);
        }
    }
}
