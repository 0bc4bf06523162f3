/*
 * Declares a factory contract that builds idents, instructions, type operands and block interface
 * info, each tied to a cross-reference location. The same kind of target can be reached through
 * different overloads: a global data access by number and offset, by number and path, or by block
 * object and member.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    public interface IFailsafeIdentFactory
    {
        /// <summary>
        /// The data block is given by number, and the access by absolute offset and operand width.
        /// </summary>
        IIdent CreateGlobalAccess(CrossRefLocation xref, int dbNr, uint offset, OperandWidth width);

        /// <summary>
        /// The same kind of access as the overload above, but reached by a path of elements instead
        /// of an offset.
        /// </summary>
        IIdent CreateGlobalAccess(CrossRefLocation xref, int dbNr, PathElement[] path);

        IIdent CreateGlobalAccess(CrossRefLocation xref, IOfflineBlockBase db, IMember member);

        /// <summary>
        /// Creates a constant
        /// </summary>
        /// <param name="xref">The cross ref location &lt; Framework&gt;</param>
        /// <param name="name">The constant's name</param>
        /// <param name="initInfo">initialiser data</param>
        /// <param name="formatFlags">This parameter is no longer used!!! Please use native value</param>
        /// <returns>A constant ident representing the constant</returns>
        IIdent CreateConstant(CrossRefLocation xref, string name, IInitInfo initInfo, FormatFlags formatFlags);

        IIdent CreateIdent(CrossRefLocation xref, string name, OperandScope scope);

        /// <summary>
        /// The only factory method here whose cross-reference location is nullable.
        /// </summary>
        IInstruction CreateInstruction(CrossRefLocation? xref, IFObject libInstructionElement, bool inheritVersion);

        ITypeOperand CreateTypeOperand(CrossRefLocation xref, IOfflineBlockBase block);

        /// <summary>
        /// Unlike the overload above, this one takes a block class and number instead of a block
        /// object, and returns a plain ident rather than a type operand.
        /// </summary>
        IIdent CreateTypeOperand(CrossRefLocation xref, BlockClass blockType, int blockNumber);

        IIdent CreateStorageFromStructurePath(CrossRefLocation xref, PathElement[] pathElem, OperandScope scope);

        /// <summary>
        /// The access is given by absolute offset and width within a parameter area of the block
        /// interface.
        /// </summary>
        IIdent CreateInterfaceAccess(CrossRefLocation xref, uint absOffset, OperandWidth width, ParameterArea area);

        /// <summary>creates a simple storage</summary>
        IIdent CreateSimpleAccess(CrossRefLocation xref, OperandRange range, uint offset, OperandWidth width, SimpleAccessModifier modifier);

        IBlockInterfaceInfo CreateBlockInterfaceInfo(CrossRefLocation xrefCall, int refId);
    }
}
