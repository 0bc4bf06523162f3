/*
 * Gives every identifier visitor a do-nothing default. Each Visit_ method is virtual and empty, so
 * a derived visitor overrides only the identifier kinds it cares about, and any other kind it is
 * handed is ignored without error. IdentInitializationVisitor, for example, overrides just the
 * simple access, structured tag access and global constant handlers and inherits the rest
 * unchanged.
 */
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// Because this class implements IIdentVisitor for all subclasses, adding a method to that
    /// interface needs an empty body here so that existing subclasses keep compiling without
    /// change.
    /// </summary>
    internal abstract class IdentVisitorBase : IIdentVisitor
    {
        /// <summary>
        /// Visit_Ident takes the most general identifier interface, but overriding it does not
        /// redirect the more specific handlers, since none of them calls it.
        /// </summary>
        public virtual void Visit_Ident(IIdent ident)
        {
        }

        public virtual void Visit_Operand(IOperand ident)
        {
        }

        public virtual void Visit_Storage(IStorage ident)
        {
        }

        public virtual void Visit_Label(ILabel ident)
        {
        }

        public virtual void Visit_Instruction(IInstruction ident)
        {
        }

        public virtual void Visit_BlockInterfaceInfo(IBlockInterfaceInfo ident)
        {
        }

        public virtual void Visit_ThisBlock(IThisBlock ident)
        {
        }

        public virtual void Visit_DirectType(IDirectType ident)
        {
        }

        public virtual void Visit_ReferenceOperand(IReferenceOperand ident)
        {
        }

        public virtual void Visit_Expression(IExpression ident)
        {
        }

        public virtual void Visit_Constant(IConstant ident)
        {
        }

        public virtual void Visit_LiteralConstant(ILiteralConstant ident)
        {
        }

        public virtual void Visit_Address(IAddress ident)
        {
        }

        public virtual void Visit_LocalConstant(ILocalConstant ident)
        {
        }

        /// <summary>
        /// Overridden by IdentInitializationVisitor to inject the constants and safety subsystems.
        /// </summary>
        public virtual void Visit_GlobalConstant(IGlobalConstant ident)
        {
        }

        public virtual void Visit_Alarm(IAlarm ident)
        {
        }

        public virtual void Visit_WelratorStorage(ISimaticStorage ident)
        {
        }

        public virtual void Visit_TriggerGlobalBytes(ITriggerGlobalBytes ident)
        {
        }

        public virtual void Visit_InterfaceAccess(IInterfaceAccess ident)
        {
        }

        public virtual void Visit_MultInstAccess(IMultInstAccess ident)
        {
        }

        public virtual void Visit_BlockAccess(IBlockAccess ident)
        {
        }

        public virtual void Visit_GlobalAccess(IGlobalAccess ident)
        {
        }

        public virtual void Visit_DataTypeAccess(IDataTypeAccess ident)
        {
        }

        public virtual void Visit_IndirectDbAccess(IIndirectDBAccess ident)
        {
        }

        /// <summary>
        /// Overridden by IdentInitializationVisitor, which casts the ident to SimpleAccess before
        /// injecting the tag and safety subsystems; the structured tag handler below gets the same
        /// treatment.
        /// </summary>
        public virtual void Visit_SimpleAccess(ISimpleAccess ident)
        {
        }

        public virtual void Visit_StructuredTagAccess(IStructuredTagAccess ident)
        {
        }

        public virtual void Visit_TypeOperand(ITypeOperand ident)
        {
        }

        public virtual void Visit_NamedValueTypeIdent(INamedValueTypeIdent ident)
        {
        }

        public virtual void Visit_NamedValueIdent(INamedValueIdent ident)
        {
        }

        public virtual void Visit_CodeBlockOperand(ICodeBlockOperand ident)
        {
        }

        public virtual void Visit_FBBlock(IFBBlock ident)
        {
        }

        public virtual void Visit_FBTBlock(IFBTBlock ident)
        {
        }

        public virtual void Visit_FCBlock(IFCBlock ident)
        {
        }

        public virtual void Visit_OBBlock(IOBBlock ident)
        {
        }

        public virtual void Visit_DBBlock(IDBBlock ident)
        {
        }

        public virtual void Visit_DepDBBlock(IDepDBBlock ident)
        {
        }

        public virtual void Visit_AufDBBlock(IAufDBBlock ident)
        {
        }

        public virtual void Visit_DataTypeBlock(IDataTypeBlock ident)
        {
        }

        public virtual void Visit_MTHBlock(IMTHBlock ident)
        {
        }

        public virtual void Visit_CBBlock(ICBBlock ident)
        {
        }
    }
}
