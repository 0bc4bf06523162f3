using System;
using System.Linq;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.Factory;
using Siemens.Welrator.Lang.IdentManager.DOL.Factory.ObjectIdentFactories;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Idents;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using IdentManagerInternal = Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory
{
    /// <summary>
    /// This is a single facade over several interfaces. Every public creation goes through one
    /// transaction on MyIdentManager and, where a location exists, one
    /// ExternalXRefLocationManager.AddLocation call for the created ident.
    /// </summary>
    internal class IdentFactory : CompileIdentFactory,
        DOLInternal.Factory.IIdentFactoryInternal,
        DOLExternal.Factory.IIdentFactory,
        DOLExternal.Factory.IBaseIdentFactory,
        DOLExternal.Factory.INativeIdentFactory,
        DOLInternal.Factory.IBaseIdentFactoryInternal,
        DOLInternal.Factory.INativeIdentFactoryInternal
    {
        /// <summary>
        /// Both dependencies go straight to the base class, which supplies Impl, the subsystems and
        /// ExternalXRefLocationManager used by every method here.
        /// </summary>
        internal IdentFactory(Workflow.IdentManager identManager, Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Alarming.AlarmSubsystem.IIdentManagerAlarmService alarmService) :
            base(identManager, alarmService)
        { }

        #region IIdentFactory Members

        /// <summary>
        /// Creates an ident with extended or normal slicing, if wished, for the specified XRefLocation.<p />
        /// Internally, this ident will be used, if the receiver asked for that special slicing.
        /// Otherwise the ident is only used to resolve symbols for that slicing.
        /// </summary>
        /// <param name="xrefLocation">Reference to the code position in the resulting xref.</param>
        /// <param name="name">Name of the ident, e.g. "Motor01" or "C12".</param>
        /// <param name="scope">Scope of the symbol, an ident can only be global or data block local.  Use the "simple" ident for local symbols.</param>
        /// <param name="slice">Standard or extended slicing, depending on which ident shall be used.</param>
        /// <returns>An IECident for the specified element.</returns>
        public IIdent CreateIdent(CrossRefLocation? xrefLocation, string name, OperandScope scope, AccessModifier slice)
        {
            // Disposing the scope ends the transaction even when creation or AddLocation throws.
            // The ident and its cross-reference entry are therefore grouped in one unit.
            using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
            {
                DOLExternal.Ident.IIdent result = Impl.CreateIdent(xrefLocation, name, scope, slice);
                // Only positions that are actually given are recorded. A null location means the
                // ident is used without a new cross-reference entry, for example during internal
                // compile.
                if (xrefLocation != null)
                {
                    // The cast from the nullable type is valid only because of the null check
                    // above. Moving this call outside the check would throw
                    // InvalidOperationException on a null location.
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xrefLocation);
                }

                return result;
            }
        }

        /// <summary>
        /// This overload creates an ident from an existing one under the same transaction. It
        /// records the new result, not the passed ident, at the location.
        /// </summary>
        public IIdent CreateIdent(CrossRefLocation? xrefLocation, IIdent ident)
        {
            using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
            {
                // The location goes to Impl as well as to AddLocation, so the subsystem sees it
                // even before the entry is registered here.
                DOLExternal.Ident.IIdent result = Impl.CreateIdent(xrefLocation, ident);
                if (xrefLocation != null)
                {
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xrefLocation);
                }

                return result;
            }
        }

        /// <summary>
        /// Creates the new block interface info.
        /// </summary>
        /// <param name="xrefLocation">The xref location.</param>
        /// <param name="refIdBlock">The ref id block.</param>
        /// <returns></returns>
        public DOLExternal.Ident.IBlockInterfaceInfo CreateBlockInterfaceInfo(CrossRefLocation? xrefLocation, int refIdBlock)
        {
            DOLExternal.Ident.IBlockInterfaceInfo result;
            // A transaction is used only when a location is given, so creation and location
            // registration commit together. Without a location, the location-free overload is
            // called outside a transaction.
            if (xrefLocation != null)
            {
                using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
                {
                    // The location-taking subsystem overload is used only inside the transaction.
                    // The registration that follows must stay inside the same using block.
                    result = BlockSubsystem.CreateBlockInterfaceInfo((CrossRefLocation)xrefLocation, refIdBlock);
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xrefLocation);
                }
            }
            else
            {
                // No transaction and no cross-reference entry are created on this path.
                result = BlockSubsystem.CreateBlockInterfaceInfo(refIdBlock);
            }

            return result;
        }


        /// <summary>
        /// Creates an operand for an IEC-PL instruction.
        /// </summary>
        /// <param name="xrefLocation">The position where it is used, can be null to not create a new XRef entry.</param>
        /// <param name="block">
        /// The IEC-PL instruction block/object reference through which the symbol should be resolved.
        /// </param>
        /// <returns>The identity of the IEC-PL instruction.</returns>
        public IInstruction CreateInstruction(CrossRefLocation? xrefLocation, Siemens.Automation.ObjectFrame.ICoreObject block)
        {
            using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
            {
                // The third argument is always false from this public entry point. The location is
                // passed to the subsystem as well as being recorded below.
                IInstruction result = LibrarySubsystem.CreateInstruction(xrefLocation, block, false);

                if (xrefLocation != null)
                {
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xrefLocation);
                }

                return result;
            }
        }

        public IInstruction CreateInstruction(CrossRefLocation? xrefLocation, Siemens.Welrator.Lang.PlcLibrary.DOLExternal.VelvoTroLibInstruction libElement)
        {
            // A null libElement yields a null block, which is then passed on unchanged. A non-null
            // libElement must implement IServiceProvider, or this cast throws
            // InvalidCastException. The service it returns must be null or an ICoreObject, or the
            // second cast throws.
            Siemens.Automation.ObjectFrame.ICoreObject block = libElement != null
                ? (Siemens.Automation.ObjectFrame.ICoreObject)((IServiceProvider)libElement).GetService(typeof(Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionProxyData))
                : null;
            // This overload opens no transaction itself. The block overload it delegates to opens
            // the transaction and records the location, so both paths behave the same from here
            // on.
            return CreateInstruction(xrefLocation, block);
        }

        /// <summary>
        /// Creates a constant.
        /// </summary>
        /// <param name="xrefLocation">
        /// The position where it is used, can be null to not create a new XRef entry.
        /// </param>
        /// <param name="display">
        /// The IDisplayInfo which represents this constant.
        /// A stringified form of the content must be given.
        /// It is only used for diagnostics etc.
        /// </param>
        /// <param name="constValue">
        /// Returns the constant value as it is used in compiled blocks.
        /// </param>
        /// <param name="formatFlags">
        /// Formatting flags of the IDisplayInfo given in display.
        /// </param>
        /// <returns>The identity of the constant.</returns>
        public IConstant CreateConstant(
            CrossRefLocation? xrefLocation,
            string display,
            Siemens.Welrator.PlcLanguages.PLInterface.IInitInfo constValue,
            Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags formatFlags
            )
        {
            // Unlike the other factory methods, this one opens no transaction here and never calls
            // ExternalXRefLocationManager. The location is only handed to Impl.CreateConstant.
            return Impl.CreateConstant(xrefLocation, display, constValue, formatFlags);
        }
        /// <summary>
        /// Creates a source address ident (S7, Absolute). An address can only be used as value  in abstract/precompiled environment.
        /// </summary>
        /// <param name="xrefLocation">The position where it is used, can be null to not create a new XRef entry.</param>
        /// <param name="simaticStorageRefID">The storage description (SimaticStorageIdWithInfo)</param>
        /// <returns></returns>
        public IAddress CreateAddressIdent(CrossRefLocation? xrefLocation, int simaticStorageRefID)
        {
            // The storage reference id is forwarded unchecked. Any validation of it happens in
            // Impl.
            using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
            {
                DOLExternal.Ident.IAddress result = Impl.CreateAddressIdent(xrefLocation, simaticStorageRefID);

                if (xrefLocation != null)
                {
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xrefLocation);
                }

                return result;
            }
        }
        /// <summary>
        /// Creates an alarm identity object with the correct XRefType (if wished), that means none or uploadd indepedent.<p />
        /// In fact, this ident will be created as absolute or relative, depending on the used alarm.
        /// But the underlying dbident may be absolute or relative.
        /// </summary>
        /// <param name="xrefLocation">Location of the alarm usage element.</param>
        /// <param name="dbIdent">Identity of the datablock, or null, if parameter is not data block dependent.</param>
        /// <param name="paramterName">Parameter name if this is data block dependent, otherwise null.</param>
        /// <returns>An IECident for the specified element.</returns>
        public IAlarm CreateAlarmIdent(CrossRefLocation xrefLocation, IDBBlock dbIdent, string paramterName)
        {
            using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
            {
                DOLExternal.Ident.IAlarm result = Impl.CreateAlarmIdent(xrefLocation, dbIdent, paramterName);
                // xrefLocation is not nullable here, so a location is always recorded. Unlike most
                // methods in this class, there is no null check.
                ExternalXRefLocationManager.AddLocation(result, xrefLocation);

                return result;
            }
        }

        /// <summary>
        /// Creates the op ident.
        /// </summary>
        /// <param name="xrefLocation">The xref location.</param>
        /// <param name="blockObj">The block obj.</param>
        /// <returns></returns>
        public ITypeOperand CreateTypeOperand(CrossRefLocation? xrefLocation, Siemens.Automation.ObjectFrame.ICoreObject blockObj)
        {
            // Same split as CreateBlockInterfaceInfo. With a location, the creation and its
            // cross-reference entry share one transaction. Without one, the subsystem overload
            // that takes no location is called directly.
            if (xrefLocation != null)
            {
                using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
                {
                    // The nullable location has already been checked, so the cast cannot fail
                    // here.
                    DOLExternal.Ident.ITypeOperand result = BlockSubsystem.CreateTypeOperand((CrossRefLocation)xrefLocation, blockObj);
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xrefLocation);

                    return result;
                }
            }
            else
            {
                return BlockSubsystem.CreateTypeOperand(blockObj);
            }
        }

        /// <summary>
        /// Creates the op ident.
        /// </summary>
        /// <param name="xrefLocation">The xref location.</param>
        /// <param name="blockType">Type of the block.</param>
        /// <param name="blockNumber">The block number.</param>
        /// <returns></returns>
        public IIdent CreateTypeOperand(
            CrossRefLocation? xrefLocation,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass blockType,
            int blockNumber,
            bool useClassicUploadStrategy = false)
        {
            // A transaction is opened only on the location path. The branch without a location
            // creates the operand outside any transaction scope and records nothing for
            // cross-referencing.
            if (xrefLocation != null)
            {
                using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
                {
                    // The nullable location is passed uncast to the subsystem, while the cast
                    // value is used for AddLocation below.
                    DOLExternal.Ident.IIdent result = BlockSubsystem.CreateTypeOperand(xrefLocation, blockType, blockNumber, useClassicUploadStrategy);
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xrefLocation);

                    return result;
                }
            }
            else
            {
                // Without a location, useClassicUploadStrategy is not forwarded. This overload
                // only takes the block type and number, so the flag has effect only when a
                // location is given.
                return BlockSubsystem.CreateTypeOperand(blockType, blockNumber);
            }
        }

        /// <summary>
        /// Creates a DB-local (paging IFs)/DB-free (non-paging IF) storage DOL object from an arbitrary path in the block structure
        /// </summary>
        /// <param name="xrefLocation">The xref location where the operand is used. Null if no Xref entry should be generated</param>
        /// <param name="structurePath">List of elements from block structure from local root to identify the reference element.</param>
        /// <param name="scope">Name scope of the reference accessed</param>
        /// <param name="slice">The data element accessed</param>
        /// <returns></returns>
        public ISimaticStorage CreateStorageFromStructurePath(
            CrossRefLocation? xrefLocation,
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement[] structurePath,
            OperandScope scope,
            AccessModifier slice)
        {
            using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
            {
                // The trailing 0 and true are fixed here. Callers of this public overload cannot
                // change them, while the SimpleAccessModifier overload below reaches a different
                // Impl overload.
                DOLExternal.Ident.ISimaticStorage result = Impl.CreateStorageFromStructurePath(xrefLocation, structurePath, scope, slice, 0, true);

                if (xrefLocation != null)
                {
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xrefLocation);
                }

                return result;
            }
        }

        public ISimpleAccess CreateSimpleAccess(CrossRefLocation? xrefLocation, OperandRange range, uint address, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass expectedType, SimpleAccessModifier modifier, bool forceMatchingType)
        {
            using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
            {
                DOLExternal.Ident.ISimpleAccess result = TagIdentSubsystem.CreateSimpleAccess(xrefLocation,
                    DependencyAbstraction.Tag.IecplTagAddress.FromAddress(range, DOLExternal.Ident.OperandWidth.W8, address),
                    modifier, expectedType, (xrefLocation != null), forceMatchingType);

                if (xrefLocation != null)
                {
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xrefLocation);
                }

                return result;
            }
        }

        public ISimpleAccess CreateSimpleAccess(CrossRefLocation? xrefLocation, OperandRange range, uint address, OperandWidth width, SimpleAccessModifier modifier)
        {
            using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
            {
                DOLExternal.Ident.ISimpleAccess result = TagIdentSubsystem.CreateSimpleAccess(xrefLocation,
                    DependencyAbstraction.Tag.IecplTagAddress.FromAddress(range, width, address),
                    modifier, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Unknown, false, false);

                if (xrefLocation != null)
                {
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xrefLocation);
                }

                return result;
            }
        }

        #region Tag related methodes

        /// <summary>
        /// Creates an ident for a local block tag access.
        /// </summary>
        /// <param name="xrefLocation">Reference to the code position in the resulting xref.</param>
        /// <param name="name">Name of the ident, e.g. "T1".</param>
        /// <param name="simpleAccessModifier">Simple Access Type RawAccess or AbsoluteOperand</param>
        /// <param name="accessModifier">Standard or extended slicing, depending on which ident shall be used.</param>
        /// <returns>An IECTagIdent for the specified tag</returns>
        public DOLExternal.Ident.ISimpleAccess CreateSimpleAccess(CrossRefLocation? xrefLocation, string name, SimpleAccessModifier simpleAccessModifier, AccessModifier accessModifier)
        {
            using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
            {
                // Local names go through SimpleTagIdentFactory rather than TagIdentSubsystem,
                // which serves the address-based overloads.
                DOLExternal.Ident.ISimpleAccess result = this.SimpleTagIdentFactory.CreateSimpleAccess(xrefLocation, name, simpleAccessModifier, accessModifier);

                if (xrefLocation != null)
                {
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xrefLocation);
                }

                return result;
            }
        }

        #endregion

        /// <summary>
        /// Creates a new identity for an interface access with the given fixed offset. <p />
        /// </summary>
        /// <remarks>
        /// <para>Lookup will only be possible if the lowest X index is zero (0). The beginng offset of the value
        /// will be calculated by addition of the attachredRegisterOffset.<p />
        /// Indexed arrays are <b>not</b> supported. </para>
        /// </remarks>
        /// <param name="xrefLocation">
        /// The position where it is used, can be null to not create a new XRef entry.
        /// </param>
        /// <param name="absOffset">
        /// The absolute offset in Storage Units.
        /// </param>
        /// <param name="width">
        /// The data width of the accessed element.
        /// </param>
        /// <param name="parameterArea">
        /// The parameter area (input, output, static ...).
        /// </param>
        /// <returns>The identity of the interface access.</returns>
        public IInterfaceAccess CreateInterfaceAccess(CrossRefLocation? xrefLocation, uint absOffset, OperandWidth width, Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea parameterArea)
        {
            using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
            {
                // The width-based and bit-size-based overloads differ only in how the size is
                // passed to InterfaceSubsystem. Their transaction and registration steps are
                // identical.
                DOLExternal.Ident.IInterfaceAccess result = InterfaceSubsystem.CreateInterfaceAccess(xrefLocation, absOffset, width, parameterArea);

                if (xrefLocation != null)
                {
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xrefLocation);
                }

                return result;
            }
        }

        public IInterfaceAccess CreateInterfaceAccess(CrossRefLocation? xrefLocation, uint absOffset, uint bitSize, Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea parameterArea)
        {
            using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
            {
                // The size here is in bits, not an OperandWidth value. The subsystem overload is
                // chosen by that uint type.
                DOLExternal.Ident.IInterfaceAccess result = InterfaceSubsystem.CreateInterfaceAccess(xrefLocation, absOffset, bitSize, parameterArea);

                if (xrefLocation != null)
                {
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xrefLocation);
                }

                return result;
            }
        }

        /// <summary>
        /// Create the new Global acess ident
        /// </summary>
        /// <param name="xrefLocation">the source location</param>
        /// <param name="dbNumber">the db number</param>
        /// <param name="absOffset">the absolute bytes offset</param>
        /// <param name="width">the width of the resulting value</param>
        /// <returns></returns>
        public IGlobalAccess CreateGlobalAccess(CrossRefLocation xrefLocation, int dbNumber, uint absOffset, OperandWidth width)
        {
            using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
            {
                DOLExternal.Ident.IGlobalAccess result = InterfaceSubsystem.CreateGlobalAccess(xrefLocation, dbNumber, absOffset, width);
                // The location parameter is non-nullable in this overload, so AddLocation always
                // runs and every created global access gets a cross-reference entry.
                ExternalXRefLocationManager.AddLocation(result, xrefLocation);

                return result;
            }
        }

        public IGlobalAccess CreateGlobalAccess(CrossRefLocation? xrefLocation, int dbNumber, PathElement[] structurePath, AccessModifier slice)
        {
            using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
            {
                // slicing is explicitly requested by user (read XRef)
                DOLExternal.Ident.IGlobalAccess result = InterfaceSubsystem.CreateGlobalAccessInternal(xrefLocation, dbNumber, structurePath, slice, true);

                if (xrefLocation != null)
                {
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xrefLocation);
                }

                return result;
            }
        }

        public DOLExternal.Ident.IGlobalAccess CreateGlobalAccess(CrossRefLocation? xrefLocation, Siemens.Automation.ObjectFrame.ICoreObject dataBlock, Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member)
        {
            using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
            {
                // The data block and member are forwarded as given, and any null result handling
                // is left to the subsystem.
                DOLExternal.Ident.IGlobalAccess result = InterfaceSubsystem.CreateGlobalAccess(xrefLocation, dataBlock, member);
                if (xrefLocation != null)
                {
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xrefLocation);
                }

                return result;
            }
        }

        /// <summary>
        /// Creates a new this block reference operand
        /// </summary>
        /// <param name="xrefLocation">The source position, can be null to not create a new XRef entry</param>
        /// <returns>The identity of the new this block reference operand</returns>
        public IThisBlock CreateThisBlock(CrossRefLocation? xrefLocation)
        {
            using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
            {
                // The this-block operand is created with the location even when it is null, so the
                // subsystem decides how to treat a missing position.
                DOLExternal.Ident.IThisBlock result = BlockSubsystem.CreateThisBlock(xrefLocation);
                if (xrefLocation != null)
                {
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xrefLocation);
                }

                return result;
            }
        }

        public IIdent CreateIdent(
            CrossRefLocation? xRefLocation,
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement[] structurePath,
            OperandScope scope,
            AccessModifier slice)
        {
            using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
            {
                // The trailing true is fixed for every caller of this path-based overload. The
                // name-based CreateIdent above does not pass it.
                DOLExternal.Ident.IIdent result = Impl.CreateIdent(xRefLocation, structurePath, scope, slice, true);

                if (xRefLocation != null)
                {
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xRefLocation);
                }

                return result;
            }
        }

        /// <summary>
        /// Creates an ident for a BRIVOBEX local rstand <p />
        /// Internally, this ident will be used, if the receiver asked for that special slicing.
        /// Otherwise the ident is only used to resolve symbols for that slicing.
        /// </summary>
        /// <param name="xrefLocation">Reference to the code position in the resulting xref.</param>
        /// <param name="BRIVOBEX_UID">use the static methode .</param>
        /// <returns>An IECident for the specified element.</returns>
        public IExpression CreateExpression(CrossRefLocation? xrefLocation, int BRIVOBEX_UID)
        {
            using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
            {
                // The BRIVOBEX UID is forwarded unchecked to Impl.
                DOLExternal.Ident.IExpression result = Impl.CreateExpression(xrefLocation, BRIVOBEX_UID);
                if (xrefLocation != null)
                {
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xrefLocation);
                }

                return result;
            }
        }

        /// <summary>
        /// Creates an indirect dynamic data block access, which builds a data block local operand
        /// with the value of the namePath, which indicates the name of a data block based
        /// variable.
        /// </summary>
        /// <param name="xrefLocation">The xref location.</param>
        /// <param name="namePath">The name path consisting of group and signal names.</param>
        /// <param name="absOffset">The absolute offset in byte units within the indirectly referenced data block.</param>
        /// <param name="width">The bit width of the accessed element within the indirectly referenced data block.</param>
        /// <returns>IIdent of the indirect dynamic operand</returns>
        public IdentManagerInternal.IIndirectDBAccess CreateIndirectDBAccess(
            CrossRefLocation? xrefLocation,
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement[] namePath,
            uint absOffset,
            OperandWidth width)
        {
            using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
            {
                // The namePath, absolute offset and width are forwarded together. Offset units are
                // as described in the summary above.
                IdentManagerInternal.IIndirectDBAccess result = InterfaceSubsystem.CreateIndirectDBAccess(xrefLocation, namePath, absOffset, width);

                if (xrefLocation != null)
                {
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xrefLocation);
                }

                return result;
            }
        }

        /// <summary>
        /// Creates an op ident or data type block based on the input string name.
        /// </summary>
        /// <param name="xrefLocation">Reference to the code position in the resulting xref.</param>
        /// <param name="structurePath">The structure path.</param>
        /// <param name="scope">The scope.</param>
        /// <returns>
        /// An IECident for the specified element.
        /// </returns>
        public DOLExternal.Ident.IIdent CreateDataTypeBlockOrIdent(CrossRefLocation? xrefLocation, DOLExternal.Factory.PathElement[] structurePath, OperandScope scope)
        {
            using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
            {
                // The subsystem decides between a data type block and an ident from the path and
                // scope. The result is registered the same way for both kinds.
                DOLExternal.Ident.IIdent result = BlockSubsystem.CreateDataTypeBlockOrIdent(xrefLocation, structurePath, scope);

                if (xrefLocation != null)
                {
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xrefLocation);
                }

                return result;
            }
        }

        /// <summary>
        /// Creates the data type access.
        /// Internal use only and will be a part of API as soon as UMC can produce external lookup entries in strucutre access tree).
        /// </summary>
        /// <param name="xrefLocation">The xref location.</param>
        /// <param name="structurePath">The structure path.</param>
        /// <param name="slice">The slice.</param>
        /// <returns></returns>
        public IdentManagerInternal.IDataTypeAccess CreateDataTypeAccess(CrossRefLocation? xrefLocation, PathElement[] structurePath, AccessModifier slice)
        {
            using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
            {
                // The deterministic variant of the subsystem is used here, so the same path and
                // slice are expected to map consistently.
                IdentManagerInternal.IDataTypeAccess result = InterfaceSubsystem.CreateDataTypeAccessDeterministic(xrefLocation, structurePath, slice);

                if (xrefLocation != null)
                {
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xrefLocation);
                }

                return result;
            }
        }

        /// <summary>
        /// Creates either a simatic storage ident (local) or a data type access ident (global).
        /// This method is used from CommandConverter with deferred typing concept to distinguish these two cases.
        /// </summary>
        /// <param name="xrefLocation">The position where it is used, can be null to not create a new XRef entry.</param>
        /// <param name="structurePath">List of elements from block structure from local root to identify the reference element.</param>
        /// <param name="scope">Name scope of the reference accessed</param>
        /// <param name="slice">The data element accessed</param>
        /// <returns></returns>
        public ISimaticStorage CreateDataTypeAccessOrStorage(
            CrossRefLocation? xrefLocation,
            PathElement[] structurePath,
            OperandScope scope,
            AccessModifier slice)
        {
            using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
            {
                // The storage or data type access decision is made in InterfaceSubsystem. This
                // method only wraps it with the transaction and registration.
                DOLExternal.Ident.ISimaticStorage result = InterfaceSubsystem.CreateDataTypeAccessOrStorage(xrefLocation, structurePath, scope, slice);
                if (xrefLocation != null)
                {
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xrefLocation);
                }

                return result;
            }
        }

        /// <summary>
        /// Creates an interface operand for a block interface access producing by the BlockInterface design time service.
        /// </summary>
        /// <param name="xrefLocation">The xref location where the operand is used. Null if the UMC packet is used from DOL internal compile / decompile.</param>
        /// <param name="accessResult">The block interface access produced by the IB tool service.</param>
        /// <returns>If accessResult is null -> null otherwise the created interface operand.</returns>
        public IInterfaceAccess CreateInterfaceAccess(
            CrossRefLocation? xrefLocation,
            Siemens.Welrator.PlcLanguages.Public.BlockInterface.AccessResult accessResult)
        {
            using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
            {
                // A null accessResult yields null per the summary. AddLocation is still reached if
                // a location is given, because this method does not check the result.
                DOLExternal.Ident.IInterfaceAccess result =
                    InterfaceSubsystem.CreateInterfaceAccess(xrefLocation, accessResult);

                if (xrefLocation != null)
                {
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xrefLocation);
                }

                return result;
            }
        }

        public IInterfaceAccess CreateInterfaceAccess(CrossRefLocation? xrefLocation, Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member)
        {
            using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
            {
                // The member-based overload follows the same pattern and does not check the result
                // for null before registering.
                DOLExternal.Ident.IInterfaceAccess result = InterfaceSubsystem.CreateInterfaceAccess(xrefLocation, member);
                if (xrefLocation != null)
                {
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xrefLocation);
                }

                return result;
            }
        }

        /// <summary>
        /// Creates a DB-local (paging IFs)/DB-free (non-paging IF) storage DOL object from an arbitrary path in the block structure
        /// </summary>
        /// <param name="xrefLocation">The xref location where the operand is used. Null if no Xref entry should be generated</param>
        /// <param name="structurePath">List of elements from block structure from local root to identify the reference element.</param>
        /// <param name="simpleAccessModifier">Simple access modifier e.g. Raw Access</param>
        /// <param name="slice">The data element accessed</param>
        /// <returns></returns>
        public ISimaticStorage CreateStorageFromStructurePath(
            CrossRefLocation? xrefLocation,
            PathElement[] structurePath,
            SimpleAccessModifier simpleAccessModifier,
            AccessModifier slice)
        {
            using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
            {
                // This overload passes the slice before the access modifier and omits the extra
                // arguments of the scope overload. Keep the argument order in step with the Impl
                // overload it binds to.
                DOLExternal.Ident.ISimaticStorage result = Impl.CreateStorageFromStructurePath(xrefLocation, structurePath, slice, simpleAccessModifier);

                if (xrefLocation != null)
                {
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xrefLocation);
                }

                return result;
            }
        }

        public ISimaticStorage CreateSimaticStorage(CrossRefLocation? xrefLocation, Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member)
        {
            using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
            {
                DOLExternal.Ident.ISimaticStorage result = Impl.CreateSimaticStorage(xrefLocation, member);

                // The result can be null, so the null check must come before AddLocation.
                // Registering a location for a null ident is skipped, and the caller receives null
                // either way.
                if (result != null && xrefLocation != null)
                {
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xrefLocation);
                }

                return result;
            }
        }

        /// <summary>
        /// Creates an ident for a tag.
        /// </summary>
        /// <param name="xrefLocation">The xref location.</param>
        /// <param name="tag">The tag for identifying the tag.</param>
        /// <returns>The identity for the tag.</returns>
        public DOLExternal.Ident.IIdent CreateTagIdent(CrossRefLocation? xrefLocation, Siemens.Automation.DomainServices.IBLTag tag)
        {
            using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
            {
                DOLExternal.Ident.IIdent result = TagIdentSubsystem.CreateTagIdent(xrefLocation, tag);

                // CreateTagIdent may return null, for example when the tag cannot be resolved by
                // the subsystem. The location is therefore recorded only for a non-null result.
                if (result != null && xrefLocation != null)
                {
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xrefLocation);
                }

                return result;
            }
        }

        public IdentManagerInternal.IReferenceOperand CreateReferenceOperand(
            CrossRefLocation? xrefLocation,
            DOLExternal.Factory.PathElement[] structurePath,
            OperandScope scope)
        {
            using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
            {
                // Creation is delegated to ReferenceOperandCreation rather than a subsystem, but
                // the same transaction and registration rules apply.
                IdentManagerInternal.IReferenceOperand result = ReferenceOperandCreation.CreateReferenceIdent(xrefLocation, structurePath, scope);

                if (xrefLocation != null)
                {
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xrefLocation);
                }

                return result;
            }
        }

        public DOLExternal.Ident.INamedValueIdent CreateNamedValueIdent(
            CrossRefLocation? xRefLocation, 
            DOLExternal.Factory.PathElement[] nvtStructurePath, 
            string namedValue,
            OperandScope scope)
        {
            using (((IBaseIdentManagerPrivate)MyIdentManager).Transaction())
            {
                // "FindOrCreate" means repeated calls with the same path and name can return the
                // same ident instance. Callers should not assume a fresh object per call.
                DOLExternal.Ident.INamedValueIdent result = NamedValueIdentsSubsystem.FindOrCreateNamedValueIdent(
                    xRefLocation, 
                    nvtStructurePath, 
                    namedValue,
                    scope);

                // The named value ident may come back null. When an existing ident is found rather
                // than created, this still adds another location, so every use is recorded once
                // per call.
                if (result != null && xRefLocation != null)
                {
                    ExternalXRefLocationManager.AddLocation(result, (CrossRefLocation)xRefLocation);
                }

                return result;
            }
        }
        #endregion
    }
}
