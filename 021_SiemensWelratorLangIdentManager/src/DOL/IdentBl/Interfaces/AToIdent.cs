/*
 * Declares a visitor pattern over idents. IIdentVisitable exposes Accept, which receives an
 * IIdentVisitor. The visitor supplies one Visit_ method per ident kind, covering general idents,
 * operands, accesses, constants, storages and block kinds. IIdentPrivate declares the same Accept
 * signature directly rather than deriving from IIdentVisitable.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces
{

    internal interface IIdentVisitable
    {
        /// <summary>
        /// Receives the visitor to apply to this object; which Visit_ method gets called is decided
        /// by the implementing ident.
        /// </summary>
        void Accept(IIdentVisitor tdv);
    }

    /// <summary>
    /// Adding a method here forces every implementing visitor to add it as well, since C# interface
    /// members without a default body must be implemented.
    /// </summary>
    internal interface IIdentVisitor
    {
        /// <summary>
        /// Visit_Ident takes the general IIdent alongside the more specific kinds below, and every
        /// parameter is named ident whatever its type.
        /// </summary>
        void Visit_Ident(IIdent ident);
        void Visit_Operand(IOperand ident);
        void Visit_Storage(IStorage ident);
        void Visit_Label(ILabel ident);
        void Visit_Instruction(IInstruction ident);
        /// <summary>
        /// A DOLExternal. or DOLInternal. prefix names the namespace explicitly, because this file
        /// imports both Ident namespaces.
        /// </summary>
        void Visit_BlockInterfaceInfo(DOLExternal.Ident.IBlockInterfaceInfo ident);
        void Visit_ThisBlock(IThisBlock ident);
        void Visit_DirectType(DOLInternal.Ident.IDirectType ident);
        void Visit_Expression(IExpression ident);
        void Visit_ReferenceOperand(DOLInternal.Ident.IReferenceOperand ident);
        void Visit_Constant(IConstant ident);
        void Visit_LiteralConstant(ILiteralConstant ident);
        void Visit_Address(IAddress ident);
        void Visit_LocalConstant(DOLInternal.Ident.ILocalConstant ident);
        void Visit_GlobalConstant(DOLInternal.Ident.IGlobalConstant ident);
        void Visit_Alarm(IAlarm ident);
        void Visit_WelratorStorage(ISimaticStorage ident);
        void Visit_TriggerGlobalBytes(DOLInternal.Ident.ITriggerGlobalBytes ident);
        void Visit_InterfaceAccess(IInterfaceAccess ident);
        void Visit_MultInstAccess(IMultInstAccess ident);
        void Visit_BlockAccess(DOLInternal.Ident.IBlockAccess ident);
        void Visit_GlobalAccess(IGlobalAccess ident);
        void Visit_DataTypeAccess(DOLInternal.Ident.IDataTypeAccess ident);
        void Visit_IndirectDbAccess(DOLInternal.Ident.IIndirectDBAccess ident);
        void Visit_SimpleAccess(ISimpleAccess ident);
        void Visit_StructuredTagAccess(DOLInternal.Ident.IStructuredTagAccess ident);
        void Visit_TypeOperand(ITypeOperand ident);
        void Visit_CodeBlockOperand(ICodeBlockOperand ident);
        void Visit_FBBlock(IFBBlock ident);
        void Visit_CBBlock(ICBBlock ident);
        void Visit_FBTBlock(IFBTBlock ident);
        void Visit_FCBlock(IFCBlock ident);
        void Visit_MTHBlock(DOLExternal.Ident.IMTHBlock ident);
        void Visit_OBBlock(DOLExternal.Ident.IOBBlock ident);
        void Visit_DBBlock(IDBBlock ident);
        void Visit_DepDBBlock(DOLInternal.Ident.IDepDBBlock ident);
        void Visit_AufDBBlock(DOLInternal.Ident.IAufDBBlock ident);
        void Visit_DataTypeBlock(DOLInternal.Ident.IDataTypeBlock ident);
        void Visit_NamedValueTypeIdent(INamedValueTypeIdent ident);
        void Visit_NamedValueIdent(INamedValueIdent ident);
    }

}
