using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory
{
    /// <summary>
    /// Internal factory for temporary idents; it extends the public factory with routes that take
    /// structure paths, offsets and widths, which only code inside the ident manager supplies.
    /// </summary>
    public interface ITmpIdentFactoryInternal : ITmpIdentFactory, IBaseIdentFactoryInternal
    {
        /// <summary>
        /// Route to create a temporary oper for address temps
        /// </summary>
        /// <param name="structurePath"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        IIdent CreateIdent(PathElement[] structurePath, OperandScope scope, AccessModifier slice = AccessModifier.NONE);

        /// <summary>
        /// The access is described by a name path plus an absolute offset and an operand width, not
        /// by a structure path.
        /// </summary>
        IIndirectDBAccess CreateIndirectDBAccess(PathElement[] namePath, uint absOffset, OperandWidth width);
        /// <summary>
        /// The result is typed only as IIdent, so a caller must check which kind of ident it
        /// received before casting.
        /// </summary>
        IIdent CreateDataTypeBlockOrIdent(PathElement[] structurePath, OperandScope scope);
        IDataTypeAccess CreateDataTypeAccess(PathElement[] structurePath, AccessModifier slice = AccessModifier.NONE);
        /// <summary>
        /// The return type is the storage base, so the result may be a data type access or some
        /// other storage ident.
        /// </summary>
        ISimaticStorage CreateDataTypeAccessOrStorage(PathElement[] structurePath, OperandScope scope, AccessModifier slice = AccessModifier.NONE);

        // interface accesses
        IInterfaceAccess CreateInterfaceAccess(AccessResult accessResult);
        /// <summary>
        /// Builds the access from the member directly, for callers that hold no AccessResult.
        /// </summary>
        IInterfaceAccess CreateInterfaceAccess(IMember member);

        /// <summary>
        /// Returns the existing expression for a given BRIVOBEX UID.
        /// </summary>
        /// <param name="brivobexUid">The BRIVOBEX UID for the expression.</param>
        IExpression CreateExpression(int brivobexUid);
        /// <summary>
        /// Here the LStack force assignment is given as an existing interface access instead of a
        /// name path.
        /// </summary>
        IIndirectDBAccess CreateIndirectDbAccess(IInterfaceAccess lStackIdent, uint absOffset, OperandWidth width);

        /// <summary>
        /// Creates a reference operand ident.
        /// </summary>
        /// <returns>A newly created reference operand identifier</returns>
        IReferenceOperand CreateReferenceOperand(IIdent ident);

        /// <summary>
        /// Creates a <see cref="IOperand"/> from the operand name and scope.
        /// </summary>
        /// <param name="namePath">Operand name split into name components</param>
        /// <param name="scope">The operand's scope</param>
        /// <returns>The constructed IOperand</returns>
        IOperand CreateOperand(string[] namePath, OperandScope scope);
    }
}
