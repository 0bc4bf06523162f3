/*
 * Offers creation methods for identifier objects such as idents, operands, constants, addresses,
 * storage locations, interface, global and data-type accesses, expressions and reference operands.
 * Each method forwards its call to a helper it inherits from BaseIdentFactory: Impl,
 * BlockSubsystem, LibrarySubsystem, TagIdentSubsystem, SimpleTagIdentFactory, InterfaceSubsystem
 * or ReferenceOperandCreation. The class holds no state of its own. The ident manager and alarm
 * service given to the constructor go to the base class, which supplies those helpers. Most
 * forwards pass null as the leading argument and some also fix extra flags, so callers of this
 * factory never choose those values.
 */
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.BlockSubsystemIF;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.InterfaceTypeSubsystemIF;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.TagIdentSubsystemIF;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Common;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Common;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal;
using Siemens.Welrator.Lang.Platform.DOLExternal;
using Siemens.Welrator.Lang.StructDescr.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using ConstantValueHandling = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory
{
    /// <summary>
    /// Factory for <i>ident management</i> components. Use factory to create corresponding <i>identifier</i> objects.
    /// <br/>
    /// To support the <i>lifetime management</i> for ident objects, resource management etc. use an implementation of
    /// <i>ITmpIdentFactory</i>.
    /// </summary>
    /// <remarks>
    /// The methoddocumentation customers should refer: <see cref = "IBaseIdentFactory" /> and <see cref = "BaseIdentFactory" />.<br/>
    /// Moreover this factory allows to create special IDENT objects for debugger needs.
    /// </remarks>
    internal class TmpIdentFactory : BaseIdentFactory, ITmpIdentFactoryInternal
    {
        /// <summary>
        /// Both arguments go straight to the base constructor and nothing else is initialised here,
        /// so every helper used below comes from the base class.
        /// </summary>
        internal TmpIdentFactory(
                TmpIdentManager identManager,
                DependencyAbstraction.Alarming.AlarmSubsystem.IIdentManagerAlarmService alarmService)
                : base(identManager, alarmService)
        {
        }

        #region ITmpIdentFactory Members

        #region Ident Creation

        public IIdent CreateIdent(string name, OperandScope scope, AccessModifier slice)
        {
            // The leading null is passed by most forwards in this class. The name, scope and slice
            // go through unchanged.
            return this.Impl.CreateIdent(null, name, scope, slice);
        }

        public IIdent CreateIdent(IIdent ident)
        {
            // Same forward as the name-based overload, but the source is an existing ident instead
            // of a name.
            return this.Impl.CreateIdent(null, ident);
        }

        public IBlockInterfaceInfo CreateBlockInterfaceInfo(int refIdBlock)
        {
            // Unlike most forwards, this one passes no leading null. The block reference id goes
            // straight to the block subsystem.
            return this.BlockSubsystem.CreateBlockInterfaceInfo(refIdBlock);
        }

        public IOperand CreateOperand(string[] namePath, OperandScope scope)
        {
            // Takes no leading null argument and no slice. Only the name path and scope are
            // forwarded.
            return this.Impl.CreateOperand(namePath, scope);
        }

        public ITypeOperand CreateTypeOperand(BlockClass blockType, int blockNumber)
        {
            // Both type-operand overloads go to BlockSubsystem. This one identifies the block by
            // class and number, the next by its core object.
            return this.BlockSubsystem.CreateTypeOperand(blockType, blockNumber);
        }

        public ITypeOperand CreateTypeOperand(ICoreObject blockObj)
        {
            return this.BlockSubsystem.CreateTypeOperand(blockObj);
        }

        public IInstruction CreateInstruction(ICoreObject block)
        {
            // The trailing argument is fixed to false, so callers of this overload cannot set it.
            return this.LibrarySubsystem.CreateInstruction(null, block, false);
        }

        public IConstant CreateConstant(string display, IInitInfo constValue, ConstantValueHandling.FormatFlags formatFlags)
        {
            // The display text, init info and format flags are forwarded unchanged behind the
            // leading null.
            return this.Impl.CreateConstant(null, display, constValue, formatFlags);
        }

        public IAddress CreateAddressIdent(int simaticStorageRefId)
        {
            return this.Impl.CreateAddressIdent(null, simaticStorageRefId);
        }

        public ISimaticStorage CreateStorageFromStructurePath(
                PathElement[] structurePath,
                OperandScope scope,
                AccessModifier slice)
        {
            // Adds two fixed values the caller cannot choose: SimpleAccessModifier.None and a
            // trailing true. CreateIdent with a structure path below also passes true in that last
            // position.
            return this.Impl.CreateStorageFromStructurePath(
                                                            null,
                                                            structurePath,
                                                            scope,
                                                            slice,
                                                            SimpleAccessModifier.None,
                                                            true);
        }

        public ISimpleAccess CreateSimpleAccess(
                OperandRange range,
                uint address,
                TypeClass expectedType,
                SimpleAccessModifier modifier,
                bool forceMatchingType)
        {
            // The address is packed with OperandWidth.none, so no width travels in the address
            // itself, and the expected type and forceMatchingType are forwarded instead. The
            // subsystem's argument order differs from this method's: modifier comes before
            // expectedType, followed by a fixed false.
            return this.TagIdentSubsystem.CreateSimpleAccess(
                                                            null,
                                                            IecplTagAddress.FromAddress(range, OperandWidth.none, address),
                                                            modifier,
                                                            expectedType,
                                                            false,
                                                            forceMatchingType);
        }

        public ISimpleAccess CreateSimpleAccess(OperandRange range, uint address, OperandWidth width, SimpleAccessModifier modifier)
        {
            // This overload carries the caller's width inside the address. In place of a
            // caller-given type it fixes TypeClass.TypeInfinite and passes false for both trailing
            // flags. For example, range R, address 4 and width W become the address built from (R,
            // W, 4).
            return this.TagIdentSubsystem.CreateSimpleAccess(
                                                            null,
                                                            IecplTagAddress.FromAddress(range, width, address),
                                                            modifier,
                                                            TypeClass.TypeInfinite,
                                                            false,
                                                            false);
        }

        public ISimpleAccess CreateSimpleAccess(
            string name,
            SimpleAccessModifier simpleAccessModifier,
            AccessModifier accessModifier)
        {
            // A name-based simple access goes to SimpleTagIdentFactory, not TagIdentSubsystem like
            // the address-based overloads above. Both modifiers are forwarded separately.
            return this.SimpleTagIdentFactory.CreateSimpleAccess(
                                                                    null,
                                                                    name,
                                                                    simpleAccessModifier,
                                                                    accessModifier);
        }

        public IInterfaceAccess CreateInterfaceAccess(uint absOffset, OperandWidth width, ParameterArea parameterArea)
        {
            // Offset, width and parameter area are forwarded unchanged to the interface subsystem.
            return this.InterfaceSubsystem.CreateInterfaceAccess(null, absOffset, width, parameterArea);
        }

        public IGlobalAccess CreateGlobalAccess(
                ICoreObject dataBlock,
                IMember member)
        {
            // The member-based global access uses the subsystem's plain CreateGlobalAccess.
            return this.InterfaceSubsystem.CreateGlobalAccess(null, dataBlock, member);
        }

        public IGlobalAccess CreateGlobalAccess(
                int dbNumber,
            DOLExternal.Factory.PathElement[] structurePath,
                AccessModifier slice)
        {
            // The number-based overload calls CreateGlobalAccessInternal instead and appends a
            // fixed true, so the two overloads reach different subsystem methods.
            return this.InterfaceSubsystem.CreateGlobalAccessInternal(null, dbNumber, structurePath, slice, true);
        }

        public IThisBlock CreateThisBlock()
        {
            // Only the leading null is passed, so the subsystem alone decides what the result
            // refers to.
            return this.BlockSubsystem.CreateThisBlock(null);
        }

        public ISimaticStorage CreateSimaticStorage(IMember member)
        {
            // Builds storage from an interface member through Impl, not through the interface
            // subsystem.
            return this.Impl.CreateSimaticStorage(null, member);
        }

        public IIdent CreateTagIdent(IBLTag tag)
        {
            // Tag idents are produced by the tag subsystem from the given tag.
            return this.TagIdentSubsystem.CreateTagIdent(null, tag);
        }

        public IIdent CreateIdent(PathElement[] structurePath, OperandScope scope, AccessModifier slice)
        {
            // Same trailing true as CreateStorageFromStructurePath, but the result is returned as
            // a plain ident.
            return this.Impl.CreateIdent(null, structurePath, scope, slice, true);
        }

        public IIndirectDBAccess CreateIndirectDBAccess(PathElement[] namePath, uint absOffset, OperandWidth width)
        {
            // Identifies the DB by name path, unlike CreateIndirectDbAccess below, which takes an
            // lStack ident.
            return this.InterfaceSubsystem.CreateIndirectDBAccess(null, namePath, absOffset, width);
        }

        public IIdent CreateDataTypeBlockOrIdent(PathElement[] structurePath, OperandScope scope)
        {
            // Forwarded to the block subsystem, whose name suggests a data-type block or an
            // ordinary ident as the result. The interface only promises IIdent.
            return this.BlockSubsystem.CreateDataTypeBlockOrIdent(null, structurePath, scope);
        }

        public IDataTypeAccess CreateDataTypeAccess(PathElement[] structurePath, AccessModifier slice)
        {
            // Routed to the subsystem's Deterministic variant, not a method named
            // CreateDataTypeAccess.
            return this.InterfaceSubsystem.CreateDataTypeAccessDeterministic(null, structurePath, slice);
        }

        public ISimaticStorage CreateDataTypeAccessOrStorage(
                PathElement[] structurePath,
                OperandScope scope,
                AccessModifier slice)
        {
            // Returns ISimaticStorage, so callers get storage even when the subsystem produces a
            // data-type access.
            return this.InterfaceSubsystem.CreateDataTypeAccessOrStorage(
                                                                            null,
                                                                            structurePath,
                                                                            scope,
                                                                            slice);
        }

        public IInterfaceAccess CreateInterfaceAccess(AccessResult accessResult)
        {
            // Two further interface-access overloads follow: one from an access result, one from a
            // member. Each passes only its one input after the leading null.
            return this.InterfaceSubsystem.CreateInterfaceAccess(null, accessResult);
        }

        public IInterfaceAccess CreateInterfaceAccess(IMember member)
        {
            return this.InterfaceSubsystem.CreateInterfaceAccess(null, member);
        }

        public IExpression CreateExpression(int brivobexUid)
        {
            // The expression is looked up by its uid alone. No leading null is passed here.
            return this.Impl.CreateExpression(brivobexUid);
        }

        /// <summary>
        /// Creates an ident object for an indirect DB access
        /// using a PL-Interface that exposes an lStack location as a parameter of the PL block.
        /// </summary>
        /// <param name="lStackIdent">Ident pointing to the relevant location within the lStack.</param>
        /// <param name="absOffset">Offset from the beginning of the DB.</param>
        /// <param name="width">Width of access.</param>
        /// <returns>The new indirect DB access ident.</returns>
        public IIndirectDBAccess CreateIndirectDbAccess(IInterfaceAccess lStackIdent, uint absOffset, OperandWidth width)
        {
            // The lStack ident takes the first position that most other forwards fill with null.
            // Offset and width follow unchanged.
            return this.InterfaceSubsystem.CreateIndirectDbAccess(lStackIdent, absOffset, width);
        }

        public IReferenceOperand CreateReferenceOperand(IIdent ident)
        {
            // Uses the separate ReferenceOperandCreation helper and wraps the given ident behind
            // the usual leading null.
            return this.ReferenceOperandCreation.CreateReferenceOperand(null, ident);
        }
        #endregion

        #endregion
    }
}
