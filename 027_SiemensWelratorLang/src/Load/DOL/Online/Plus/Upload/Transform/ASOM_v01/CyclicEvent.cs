/*
 * Maps attributes read from an online object onto an initializer, with one transformer class per
 * object kind. Each class derives from Transformer<T> and its constructor sets Parent to a new T,
 * so kinds form chains such as CyclicOB, OB, FunctionalObjectWithDB, FunctionalObject, Block.
 * Overrides of TransformAStoES check their arguments, and in three classes they call the base
 * version first. They then read numbered attributes one at a time: a failed read returns its error
 * at once, a not-set attribute is skipped, and any other result is written to the initializer.
 * Classes without an override add no mapping of their own.
 */
using System;

using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Platform.DOLExternal.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v01
{
    #region Universal Attribute
    /// <summary>
    /// Copies the cyclic time and phase shift of a cyclic event, scaling each down by 1000; it does
    /// not call the base TransformAStoES, so only these two values are mapped here.
    /// </summary>
    internal class CyclicEvent : Transformer<SWEventDefinition>
    {
        public CyclicEvent()
            : base()
        {
            // Parent is a fresh SWEventDefinition transformer; every class below follows this
            // pattern, with Parent created from its own generic argument.
            Parent = new SWEventDefinition();
        }

        internal override Siemens.Automation.OMSPlus.Managed.Error TransformAStoES(
            IAsDataMapper splAsObject,
            IInitializationData esInitializer,
            IPlusTransformatorPrivate transformator)
        {
            Siemens.Automation.OMSPlus.Managed.Error error = new Siemens.Automation.OMSPlus.Managed.Error();

            #region Parameter check (precondition)

            // Both arguments are dereferenced below, so either being null ends the call with
            // E_POINTER before any attribute is read; transformator is not checked because this
            // override never uses it.
            if (esInitializer == null)
            {
                error.CompleteCode = (long)Siemens.Automation.OMSPlus.Managed.ErrorCode.E_POINTER;
                return error;
            }
            if (splAsObject == null)
            {
                error.CompleteCode = (long)Siemens.Automation.OMSPlus.Managed.ErrorCode.E_POINTER;
                return error;
            }

            #endregion

            #region CyclicTime

            (IDataAccessResult dataAccessResult, Siemens.Automation.OMSPlus.Managed.Timespan cyclicTime) = splAsObject.TryGetData<Siemens.Automation.OMSPlus.Managed.Timespan>(2000 + 16);

            // A failed read stops the whole transformation here, before either CyclicTime or
            // PhaseShift has been written.
            if (dataAccessResult.Failed)
            {
                return dataAccessResult.ToOmspError();
            }

            // S7_ATTRIBUTE_NOT_SET is a non-failing result meaning the source object lacks the
            // attribute, so no value is set for it and the method goes on to the next attribute.
            if (dataAccessResult.ToOmspError().Code != ErrorCode.S7_ATTRIBUTE_NOT_SET)
            {
                // Int64Value is divided by 1000.0 and Convert.ToInt32 rounds to the nearest
                // integer, ties to even: 1500 gives 2, 2500 gives 2, 1499 gives 1; a quotient
                // beyond the int range throws OverflowException.
                esInitializer.SetAttributeValue(typeof(ICyclicInterruptEventData), nameof(ICyclicInterruptEventData.CyclicTime), Convert.ToInt32(cyclicTime.Int64Value / 1000.0));
            }

            #endregion

            #region PhaseShift

            (dataAccessResult, cyclicTime) = splAsObject.TryGetData<Siemens.Automation.OMSPlus.Managed.Timespan>(2000 + 17);

            // The tuple reuses cyclicTime, which now holds the phase shift; a failure here returns
            // after CyclicTime has already been written.
            if (dataAccessResult.Failed)
            {
                return dataAccessResult.ToOmspError();
            }

            if (dataAccessResult.ToOmspError().Code != ErrorCode.S7_ATTRIBUTE_NOT_SET)
            {
                // Same scaling and rounding as CyclicTime, so 250400 becomes 250.
                esInitializer.SetAttributeValue(typeof(ICyclicInterruptEventData), nameof(ICyclicInterruptEventData.PhaseShift), Convert.ToInt32(cyclicTime.Int64Value / 1000.0));
            }

            #endregion

            // Returns the Error created at the start, which no step above changes.
            return error;
        }
    }
    #endregion


    #region Universal Attribute
    /// <summary>
    /// Declares no TransformAStoES of its own; it only binds an OB transformer as Parent.
    /// </summary>
    internal class CyclicOB : Transformer<OB>
    {
        public CyclicOB()
            : base()
        {
            Parent = new OB();
        }
    }
    #endregion


    #region Universal Attribute
    /// <summary>
    /// Adds the interface modification timestamp after the base TransformAStoES has run.
    /// </summary>
    internal class DataInterface : Transformer<SWObject>
    {
        public DataInterface()
            : base()
        {
            Parent = new SWObject();
        }

        internal override Siemens.Automation.OMSPlus.Managed.Error TransformAStoES(
            IAsDataMapper splAsObject,
            IInitializationData esInitializer,
            IPlusTransformatorPrivate transformator)
        {
            Siemens.Automation.OMSPlus.Managed.Error error = new Siemens.Automation.OMSPlus.Managed.Error();

            #region Parameter check (precondition)

            // transformator is checked first and reports E_JITDLL00300 rather than E_POINTER; it
            // is handed to the base call below.
            if (transformator == null)
            {
                error.CompleteCode = (long)Siemens.Automation.OMSPlus.Managed.ErrorCode.E_JITDLL00300;
                return error;
            }
            if (splAsObject == null)
            {
                error.CompleteCode = (long)Siemens.Automation.OMSPlus.Managed.ErrorCode.E_POINTER;
                return error;
            }
            if (esInitializer == null)
            {
                error.CompleteCode = (long)Siemens.Automation.OMSPlus.Managed.ErrorCode.E_POINTER;
                return error;
            }

            #endregion

            #region Main

            // The base transformation runs before this class's own attribute, and a base failure
            // is returned unchanged without reading the timestamp.
            error = base.TransformAStoES(splAsObject, esInitializer, transformator);

            if (error.Failed)
            {
                return error;
            }

            #endregion

            #region InterfaceModified (required)

            (IDataAccessResult dataAccessResult, System.DateTime interfaceModified) = splAsObject.TryGetData<System.DateTime>(2000 + 543);

            // A failed read returns after the base step has already done its work, so the
            // initializer may hold a partial result.
            if (dataAccessResult.Failed)
            {
                return dataAccessResult.ToOmspError();
            }

            // The timestamp is written as the DateTime read, with no conversion, unlike
            // StructureModified in DB.
            if (dataAccessResult.ToOmspError().Code != ErrorCode.S7_ATTRIBUTE_NOT_SET)
            {
                esInitializer.SetAttributeValue(typeof(ITimestampData), nameof(ITimestampData.InterfaceModified), interfaceModified);
            }

            #endregion

            // Returns the base call's Error; the timestamp step reports only through early
            // returns.
            return error;
        }
    }
    #endregion


    #region Universal Attribute
    /// <summary>
    /// Only binds a DataInterface transformer as Parent and adds no mapping.
    /// </summary>
    internal class DataType : Transformer<DataInterface>
    {
        public DataType()
            : base()
        {
            Parent = new DataInterface();
        }
    }
    #endregion


    #region Universal Attribute
    /// <summary>
    /// Maps data-block attributes after the base Block step: the IEC flag, the inverted xref flag,
    /// the initial-value change and its date, the CreateMCForCPU flag, and the structure timestamp.
    /// </summary>
    internal class DB : Transformer<Block>
    {
        public DB()
            : base()
        {
            Parent = new Block();
        }

        internal override Siemens.Automation.OMSPlus.Managed.Error TransformAStoES(
            IAsDataMapper splAsObject,
            IInitializationData esInitializer,
            IPlusTransformatorPrivate transformator)
        {
            Siemens.Automation.OMSPlus.Managed.Error error = new Siemens.Automation.OMSPlus.Managed.Error();

            #region Parameter check (precondition)

            // Same argument order and error codes as DataInterface.
            if (transformator == null)
            {
                error.CompleteCode = (long)Siemens.Automation.OMSPlus.Managed.ErrorCode.E_JITDLL00300;
                return error;
            }
            if (splAsObject == null)
            {
                error.CompleteCode = (long)Siemens.Automation.OMSPlus.Managed.ErrorCode.E_POINTER;
                return error;
            }
            if (esInitializer == null)
            {
                error.CompleteCode = (long)Siemens.Automation.OMSPlus.Managed.ErrorCode.E_POINTER;
                return error;
            }

            #endregion

            #region Main

            // A base failure returns before any of the DB attributes below is read.
            error = base.TransformAStoES(splAsObject, esInitializer, transformator);

            if (error.Failed)
            {
                return error;
            }

            #endregion

            #region IsIecBlock

            (IDataAccessResult dataAccessResult, bool isIecBlock) = splAsObject.TryGetData<bool>(2000 + 555);

            if (dataAccessResult.Failed)
            {
                return dataAccessResult.ToOmspError();
            }

            if (dataAccessResult.ToOmspError().Code != ErrorCode.S7_ATTRIBUTE_NOT_SET)
            {
                // Only a true flag writes anything: Subtype becomes DB.CPU and BlockLanguage
                // becomes CPU_DB; false writes neither attribute here.
                if (isIecBlock)
                {
                    esInitializer.SetAttributeValue(typeof(Siemens.Automation.ObjectFrame.ICoreAttributes), nameof(Siemens.Automation.ObjectFrame.ICoreAttributes.Subtype), "DB.CPU");
                    esInitializer.SetAttributeValue(typeof(IGeneralBlockSourceData), nameof(IGeneralBlockSourceData.BlockLanguage), "CPU_DB");
                }
            }

            #endregion

            #region IsCreatedViaXrefObject

            // Read by the plain id 3606, not the 2000 + n form used elsewhere; the flag is stored
            // inverted below, so true read gives false written and false gives true.
            bool isCreatedViaXrefObject;
            (dataAccessResult, isCreatedViaXrefObject) = splAsObject.TryGetData<bool>(3606);

            if (dataAccessResult.Failed)
            {
                return dataAccessResult.ToOmspError();
            }

            if (dataAccessResult.ToOmspError().Code != ErrorCode.S7_ATTRIBUTE_NOT_SET)
            {
                // Only the member name of BlockAttribute.ASOM_BCORE_ISSTANDARD_DB is used, as the
                // attribute name under IExpandoInformationData.
                esInitializer.SetAttributeValue(typeof(IExpandoInformationData), nameof(BlockAttribute.ASOM_BCORE_ISSTANDARD_DB), !isCreatedViaXrefObject);
            }

            #endregion

            #region InitialValuesModified (required)

            bool initialValuesModified;
            (dataAccessResult, initialValuesModified) = splAsObject.TryGetData<bool>(2000 + 551);

            if (dataAccessResult.Failed)
            {
                return dataAccessResult.ToOmspError();
            }

            if (dataAccessResult.ToOmspError().Code != ErrorCode.S7_ATTRIBUTE_NOT_SET)
            {
                // The changed flag is written whether true or false; the date is looked up only
                // when it is true.
                esInitializer.SetAttributeValue(typeof(IExpandoInformationData), nameof(IExpandoInformationData.InitialValuesChanged), initialValuesModified);

                if (initialValuesModified)
                {
                    // When the flag is false this read is skipped and LoadRelevantModified is not
                    // written by this method; a failed date read aborts the call after
                    // InitialValuesChanged was already set.
                    System.DateTime initialValuesModifiedDate;
                    (dataAccessResult, initialValuesModifiedDate) = splAsObject.TryGetData<System.DateTime>(2000 + 453);

                    if (dataAccessResult.Failed)
                    {
                        return dataAccessResult.ToOmspError();
                    }

                    if (dataAccessResult.ToOmspError().Code != ErrorCode.S7_ATTRIBUTE_NOT_SET)
                    {
                        esInitializer.SetAttributeValue(typeof(ITimestampData), nameof(ITimestampData.LoadRelevantModified), initialValuesModifiedDate);
                    }
                }
            }

            #endregion

            #region CreateMCForCPU (optional)

            bool createMCForCPU;
            (dataAccessResult, createMCForCPU) = splAsObject.TryGetData<bool>(2000 + 563);

            // Marked optional, yet a failed read still aborts like the others; only a not-set
            // result is skipped.
            if (dataAccessResult.Failed)
            {
                return dataAccessResult.ToOmspError();
            }

            if (dataAccessResult.ToOmspError().Code != ErrorCode.S7_ATTRIBUTE_NOT_SET)
            {
                // Written under the member name of BlockAttribute.ASOM_BCORE_CREATE_MC_FOR_CPU,
                // with the flag value unchanged.
                esInitializer.SetAttributeValue(typeof(IExpandoInformationData), nameof(BlockAttribute.ASOM_BCORE_CREATE_MC_FOR_CPU), createMCForCPU);
            }

            #endregion

            #region StructureModified

            ulong structureModified;
            // This read uses GetAttribute with a two-element id path instead of TryGetData, so its
            // Error is checked directly, comparing CompleteCode with the not-set code.
            error = splAsObject.GetAttribute(new uint[] { 2000 + 548, 6 }, out structureModified);

            if (error.Failed)
            {
                return error;
            }

            if (error.CompleteCode != (long)ErrorCode.S7_ATTRIBUTE_NOT_SET)
            {
                // The raw ulong is turned into a DateTime by DateTimeExtensions.ConvertPLCToESTime
                // before it is written.
                esInitializer.SetAttributeValue(typeof(ITimestampData), nameof(ITimestampData.StructureModified), DateTimeExtensions.ConvertPLCToESTime(structureModified));
            }

            #endregion

            // Returns the Error of the StructureModified read, so when that attribute is absent
            // the caller receives the not-set code rather than a fresh Error.
            return error;
        }
    }
    #endregion


    #region Universal Attribute
    /// <summary>
    /// Like the other event kinds without an override, it only binds an SWEventDefinition
    /// transformer as Parent.
    /// </summary>
    internal class DiagnosticError : Transformer<SWEventDefinition>
    {
        public DiagnosticError()
            : base()
        {
            Parent = new SWEventDefinition();
        }
    }
    #endregion


    #region Universal Attribute
    internal class DiagnosticErrorOB : Transformer<OB>
    {
        public DiagnosticErrorOB()
            : base()
        {
            Parent = new OB();
        }
    }
    #endregion


    #region Universal Attribute
    /// <summary>
    /// Maps EnableInitial and Priority for event definitions; it does not call the base
    /// TransformAStoES.
    /// </summary>
    internal class EventDefinition : Transformer<ASObjectSimple>
    {
        public EventDefinition()
            : base()
        {
            Parent = new ASObjectSimple();
        }

        internal override Siemens.Automation.OMSPlus.Managed.Error TransformAStoES(
            IAsDataMapper splAsObject,
            IInitializationData esInitializer,
            IPlusTransformatorPrivate transformator
            )
        {
            Siemens.Automation.OMSPlus.Managed.Error error = new Siemens.Automation.OMSPlus.Managed.Error();

            #region Parameter check (precondition)

            if (esInitializer == null)
            {
                error.CompleteCode = (long)Siemens.Automation.OMSPlus.Managed.ErrorCode.E_POINTER;
                return error;
            }
            if (splAsObject == null)
            {
                error.CompleteCode = (long)Siemens.Automation.OMSPlus.Managed.ErrorCode.E_POINTER;
                return error;
            }

            #endregion

            #region EnableInitial

            (IDataAccessResult dataAccessResult, int enableInitial) = splAsObject.TryGetData<int>((2000 + 32));

            if (dataAccessResult.Failed)
            {
                return dataAccessResult.ToOmspError();
            }

            // EnableInitial is written as the int read, with no range check.
            if (dataAccessResult.ToOmspError().Code != ErrorCode.S7_ATTRIBUTE_NOT_SET)
            {
                esInitializer.SetAttributeValue(typeof(IOrganizationBlockEventDataAttributes), nameof(IOrganizationBlockEventDataAttributes.EnableInitial), enableInitial);
            }

            #endregion

            #region Priority

            // Priority is read as a raw Value and decoded into this Bitset8 only when the
            // attribute is set.
            Bitset8 priority = new Bitset8();
            Siemens.Automation.OMSPlus.Managed.Value valuePriority;
            error = splAsObject.GetAttribute(2000 + 33, out valuePriority);

            // The using disposes valuePriority on every path out of the block, including the early
            // returns; C# skips disposal when the reference is null.
            using (valuePriority)
            {
                if (error.Failed)
                {
                    return error;
                }

                if (error.CompleteCode != (long)ErrorCode.S7_ATTRIBUTE_NOT_SET)
                {
                    // A decoding failure is returned too, and on success error holds this GetValue
                    // result.
                    error = valuePriority.GetValue(ref priority);

                    if (error.Failed)
                    {
                        return error;
                    }

                    // UInt8Value of the decoded bitset is widened to int before it is written, so
                    // a value of 16 is written as 16.
                    esInitializer.SetAttributeValue(typeof(IOrganizationBlockEventDataAttributes), nameof(IOrganizationBlockEventDataAttributes.Priority), (int)priority.UInt8Value);
                }
            }

            #endregion

            // Returns the Error of the last Priority step, which carries the not-set code when
            // Priority is absent.
            return error;
        }
    }
    #endregion


    #region Universal Attribute
    /// <summary>
    /// FB binds FunctionalObjectWithDB, the same Parent type as OB.
    /// </summary>
    internal class FB : Transformer<FunctionalObjectWithDB>
    {
        public FB()
            : base()
        {
            Parent = new FunctionalObjectWithDB();
        }
    }
    #endregion


    #region Universal Attribute
    /// <summary>
    /// FC skips the WithDB level and binds FunctionalObject directly.
    /// </summary>
    internal class FC : Transformer<FunctionalObject>
    {
        public FC()
            : base()
        {
            Parent = new FunctionalObject();
        }
    }
    #endregion


    #region Universal Attribute
    /// <summary>
    /// Maps code-block attributes after the base Block step: copy protection from a nested
    /// structured value, then the MakeProgram bit of ConfiguredFlags.
    /// </summary>
    internal class FunctionalObject : Transformer<Block>
    {
        public FunctionalObject()
            : base()
        {
            Parent = new Block();
        }

        internal override Siemens.Automation.OMSPlus.Managed.Error TransformAStoES(
            IAsDataMapper splAsObject,
            IInitializationData esInitializer,
            IPlusTransformatorPrivate transformator)
        {
            Siemens.Automation.OMSPlus.Managed.Error error = new Siemens.Automation.OMSPlus.Managed.Error();

            #region Parameter check (precondition)

            if (transformator == null)
            {
                error.CompleteCode = (long)Siemens.Automation.OMSPlus.Managed.ErrorCode.E_JITDLL00300;
                return error;
            }
            if (splAsObject == null)
            {
                error.CompleteCode = (long)Siemens.Automation.OMSPlus.Managed.ErrorCode.E_POINTER;
                return error;
            }
            if (esInitializer == null)
            {
                error.CompleteCode = (long)Siemens.Automation.OMSPlus.Managed.ErrorCode.E_POINTER;
                return error;
            }

            #endregion

            #region Main

            error = base.TransformAStoES(splAsObject, esInitializer, transformator);

            if (error.Failed)
            {
                return error;
            }

            #endregion

            #region IsCopyProtectionEnabled (optional)

            Siemens.Automation.OMSPlus.Managed.Value valueExpandoInformation;
            // The attribute is a structured Value whose members 2000 + 1489 and 2000 + 1490 are
            // read below; it is disposed when its using block ends.
            error = splAsObject.GetAttribute(2000 + 1151, out valueExpandoInformation);

            using (valueExpandoInformation)
            {
                if (error.Failed)
                {
                    return error;
                }

                bool isCopyProtection = false;

                // Initialised to null so the using below is valid even when GetValue assigns
                // nothing.
                Siemens.Automation.OMSPlus.Managed.Value valueCopyProtectionMode = null;
                error = valueExpandoInformation.GetValue(2000 + 1489, ref valueCopyProtectionMode);

                using (valueCopyProtectionMode)
                {
                    if (error.Failed)
                    {
                        return error;
                    }

                    // A not-set mode leaves isCopyProtection false, so no serial number is read
                    // either.
                    if (error.CompleteCode != (long)ErrorCode.S7_ATTRIBUTE_NOT_SET)
                    {
                        int cpModeTemp = 0;

                        valueCopyProtectionMode.GetValue(ref cpModeTemp);

                        // The int is cast straight to BindingMode, so whatever number is read is
                        // written as that enum.
                        esInitializer.SetAttributeValue(typeof(IGeneralBindingData), nameof(IGeneralBindingData.CopyProtectionMode), (Siemens.Welrator.Lang.Model.Blocks.BindingMode)cpModeTemp);

                        // Any non-zero mode counts as protected: 0 gives false, 1 or 2 give true.
                        isCopyProtection = ((cpModeTemp != 0) ? true : false);
                    }
                }

                // The serial number is read only for a protected block, from the same expando
                // Value, which is still undisposed inside the outer using.
                if (isCopyProtection == true)
                {
                    Siemens.Automation.OMSPlus.Managed.Value valueSerialNumber = null;
                    error = valueExpandoInformation.GetValue(2000 + 1490, ref valueSerialNumber);

                    using (valueSerialNumber)
                    {
                        if (error.Failed)
                        {
                            return error;
                        }

                        if (error.CompleteCode != (long)ErrorCode.S7_ATTRIBUTE_NOT_SET)
                        {
                            System.String serialNumber = string.Empty;

                            valueSerialNumber.GetValue(ref serialNumber);

                            esInitializer.SetAttributeValue(typeof(IGeneralBindingData), nameof(IGeneralBindingData.CopyProtectionSerialNumber), serialNumber);
                            // Setting a serial number also marks its assignment as EnteredHere, so
                            // both are written together or neither is.
                            esInitializer.SetAttributeValue(typeof(IGeneralBindingData), nameof(IGeneralBindingData.CopyProtectionAssignment), Siemens.Welrator.Lang.Model.Blocks.AssignSerialNumber.EnteredHere);
                        }
                    }
                }
            }

            #endregion

            #region ConfiguredFlags

            (IDataAccessResult dataAccessResult, int configuredFlags) = splAsObject.TryGetData<int>(2000 + 590);

            // A failed flag read returns after the copy protection attributes were already
            // written.
            if (dataAccessResult.Failed)
            {
                return dataAccessResult.ToOmspError();
            }

            // A positive value sets MakeProgram and zero or negative clears it; held flags A |
            // MakeProgram with 0 read become A, and held A with 3 read becomes A | MakeProgram.
            if (dataAccessResult.ToOmspError().Code != ErrorCode.S7_ATTRIBUTE_NOT_SET)
            {
                CompilerFlags compilerFlags;
                // Starts from the flags the initializer already holds, so bits other than
                // MakeProgram are kept; if none are held it starts from default(CompilerFlags).
                if (!esInitializer.GetAttributeValue<CompilerFlags>(typeof(ICodeBlockData), nameof(ICodeBlockData.ConfiguredFlags), out compilerFlags))
                {
                    compilerFlags = default(CompilerFlags);
                }

                // update existing ConfiguredFlags

                esInitializer.SetAttributeValue
                    (typeof(ICodeBlockData),
                     nameof(ICodeBlockData.ConfiguredFlags),
                     ((configuredFlags > 0) ?
                      CompilerFlags.MakeProgram | compilerFlags
                      :
                      (compilerFlags & ~CompilerFlags.MakeProgram)

                     ));
            }

            #endregion

            // Returns the last Error from the copy protection reads, since ConfiguredFlags reports
            // only through dataAccessResult.
            return error;
        }
    }
    #endregion


    #region Universal Attribute
    /// <summary>
    /// Adds nothing to FunctionalObject; FB and OB bind this type as their Parent.
    /// </summary>
    internal class FunctionalObjectWithDB : Transformer<FunctionalObject>
    {
        public FunctionalObjectWithDB()
            : base()
        {
            Parent = new FunctionalObject();
        }
    }
    #endregion


    #region Universal Attribute
    /// <summary>
    /// IArea, MArea and QArea each bind a ControllerArea transformer and add no mapping.
    /// </summary>
    internal class IArea : Transformer<ControllerArea>
    {
        public IArea()
            : base()
        {
            Parent = new ControllerArea();
        }
    }
    #endregion


    #region Universal Attribute
    /// <summary>
    /// Pairs with IOaccessErrorOB, as each event kind here pairs with an OB class of the same stem.
    /// </summary>
    internal class IOaccessError : Transformer<SWEventDefinition>
    {
        public IOaccessError()
            : base()
        {
            Parent = new SWEventDefinition();
        }
    }
    #endregion


    #region Universal Attribute
    internal class IOaccessErrorOB : Transformer<OB>
    {
        public IOaccessErrorOB()
            : base()
        {
            Parent = new OB();
        }
    }
    #endregion


    #region Universal Attribute
    internal class IOredundancyError : Transformer<SWEventDefinition>
    {
        public IOredundancyError()
            : base()
        {
            Parent = new SWEventDefinition();
        }
    }
    #endregion


    #region Universal Attribute
    internal class IOredundancyErrorOB : Transformer<OB>
    {
        public IOredundancyErrorOB()
            : base()
        {
            Parent = new OB();
        }
    }
    #endregion


    #region Universal Attribute
    internal class MArea : Transformer<ControllerArea>
    {
        public MArea()
            : base()
        {
            Parent = new ControllerArea();
        }
    }
    #endregion


    #region Universal Attribute
    /// <summary>
    /// Every class with the OB suffix in this file binds this transformer as Parent, so their chain
    /// of Parent types runs OB, FunctionalObjectWithDB, FunctionalObject, Block.
    /// </summary>
    internal class OB : Transformer<FunctionalObjectWithDB>
    {
        public OB()
            : base()
        {
            Parent = new FunctionalObjectWithDB();
        }
    }
    #endregion


    #region Universal Attribute
    /// <summary>
    /// Besides CyclicEvent, the only event kind here with its own mapping: it copies
    /// AccessErrorMode and does not call the base TransformAStoES.
    /// </summary>
    internal class PeripheralAccessError : Transformer<SWEventDefinition>
    {
        public PeripheralAccessError()
            : base()
        {
            Parent = new SWEventDefinition();
        }

        internal override Siemens.Automation.OMSPlus.Managed.Error TransformAStoES(
            IAsDataMapper splAsObject,
            IInitializationData esInitializer,
            IPlusTransformatorPrivate transformator)
        {
            Siemens.Automation.OMSPlus.Managed.Error error = new Siemens.Automation.OMSPlus.Managed.Error();

            #region Parameter check (precondition)

            if (esInitializer == null)
            {
                error.CompleteCode = (long)Siemens.Automation.OMSPlus.Managed.ErrorCode.E_POINTER;
                return error;
            }
            if (splAsObject == null)
            {
                error.CompleteCode = (long)Siemens.Automation.OMSPlus.Managed.ErrorCode.E_POINTER;
                return error;
            }

            #endregion

            #region AccessErrorMode

            (IDataAccessResult dataAccessResult, int accessErrorMode) = splAsObject.TryGetData<int>(2000 + 43);

            // A failed read returns the converted error, and AccessErrorMode stays unwritten.
            if (dataAccessResult.Failed)
            {
                return dataAccessResult.ToOmspError();
            }

            if (dataAccessResult.ToOmspError().Code != ErrorCode.S7_ATTRIBUTE_NOT_SET)
            {
                // The mode is written as the int read; the cast changes nothing.
                esInitializer.SetAttributeValue(typeof(IPeripheralAccessErrorEventData), nameof(IPeripheralAccessErrorEventData.AccessErrorMode), (int)accessErrorMode);
            }

            #endregion

            // Returns the initial Error, which the step above leaves untouched.
            return error;
        }
    }
    #endregion


    #region Universal Attribute
    internal class PeripheralAccessErrorOB : Transformer<OB>
    {
        public PeripheralAccessErrorOB()
            : base()
        {
            Parent = new OB();
        }
    }
    #endregion


    #region Universal Attribute
    internal class ProcessEvent : Transformer<SWEventDefinition>
    {
        public ProcessEvent()
            : base()
        {
            Parent = new SWEventDefinition();
        }
    }
    #endregion


    #region Universal Attribute
    internal class ProcessEventOB : Transformer<OB>
    {
        public ProcessEventOB()
            : base()
        {
            Parent = new OB();
        }
    }
    #endregion


    #region Universal Attribute
    internal class ProfileEvent : Transformer<SWEventDefinition>
    {
        public ProfileEvent()
            : base()
        {
            Parent = new SWEventDefinition();
        }
    }
    #endregion


    #region Universal Attribute
    internal class ProfileEventOB : Transformer<OB>
    {
        public ProfileEventOB()
            : base()
        {
            Parent = new OB();
        }
    }
    #endregion


    #region Universal Attribute
    internal class ProgramCycle : Transformer<SWEventDefinition>
    {
        public ProgramCycle()
            : base()
        {
            Parent = new SWEventDefinition();
        }
    }
    #endregion


    #region Universal Attribute
    internal class ProgramCycleOB : Transformer<OB>
    {
        public ProgramCycleOB()
            : base()
        {
            Parent = new OB();
        }
    }
    #endregion


    #region Universal Attribute
    internal class ProgrammingError : Transformer<SWEventDefinition>
    {
        public ProgrammingError()
            : base()
        {
            Parent = new SWEventDefinition();
        }
    }
    #endregion


    #region Universal Attribute
    internal class ProgrammingErrorOB : Transformer<OB>
    {
        public ProgrammingErrorOB()
            : base()
        {
            Parent = new OB();
        }
    }
    #endregion


    #region Universal Attribute
    internal class PullPlugEvent : Transformer<SWEventDefinition>
    {
        public PullPlugEvent()
            : base()
        {
            Parent = new SWEventDefinition();
        }
    }
    #endregion


    #region Universal Attribute
    internal class PullPlugEventOB : Transformer<OB>
    {
        public PullPlugEventOB()
            : base()
        {
            Parent = new OB();
        }
    }
    #endregion


    #region Universal Attribute
    internal class QArea : Transformer<ControllerArea>
    {
        public QArea()
            : base()
        {
            Parent = new ControllerArea();
        }
    }
    #endregion


    #region Universal Attribute
    internal class RackStationFailure : Transformer<SWEventDefinition>
    {
        public RackStationFailure()
            : base()
        {
            Parent = new SWEventDefinition();
        }
    }
    #endregion


    #region Universal Attribute
    internal class RackStationFailureOB : Transformer<OB>
    {
        public RackStationFailureOB()
            : base()
        {
            Parent = new OB();
        }
    }
    #endregion


    #region Universal Attribute
    /// <summary>
    /// S7Counters and S7Timers bind an ASObjectSimple transformer, the same Parent type as
    /// EventDefinition, and add no mapping.
    /// </summary>
    internal class S7Counters : Transformer<ASObjectSimple>
    {
        public S7Counters()
            : base()
        {
            Parent = new ASObjectSimple();
        }
    }
    #endregion


    #region Universal Attribute
    internal class S7Timers : Transformer<ASObjectSimple>
    {
        public S7Timers()
            : base()
        {
            Parent = new ASObjectSimple();
        }
    }
    #endregion


    #region Universal Attribute
    internal class StartupEvent : Transformer<SWEventDefinition>
    {
        public StartupEvent()
            : base()
        {
            Parent = new SWEventDefinition();
        }
    }
    #endregion


    #region Universal Attribute
    internal class StartupOB : Transformer<OB>
    {
        public StartupOB()
            : base()
        {
            Parent = new OB();
        }
    }
    #endregion


    #region Universal Attribute
    internal class StatusEvent : Transformer<SWEventDefinition>
    {
        public StatusEvent()
            : base()
        {
            Parent = new SWEventDefinition();
        }
    }
    #endregion


    #region Universal Attribute
    internal class StatusEventOB : Transformer<OB>
    {
        public StatusEventOB()
            : base()
        {
            Parent = new OB();
        }
    }
    #endregion


    #region Universal Attribute
    /// <summary>
    /// Each event class in this file without the OB suffix binds this type as Parent, and it binds
    /// EventDefinition in turn.
    /// </summary>
    internal class SWEventDefinition : Transformer<EventDefinition>
    {
        public SWEventDefinition()
            : base()
        {
            Parent = new EventDefinition();
        }
    }
    #endregion


    #region Universal Attribute
    /// <summary>
    /// DataInterface binds this type as Parent; it binds an ASObjectES transformer and adds no
    /// mapping.
    /// </summary>
    internal class SWObject : Transformer<ASObjectES>
    {
        public SWObject()
            : base()
        {
            Parent = new ASObjectES();
        }
    }
    #endregion


    #region Universal Attribute
    internal class SynchronousCycleEvent : Transformer<SWEventDefinition>
    {
        public SynchronousCycleEvent()
            : base()
        {
            Parent = new SWEventDefinition();
        }
    }
    #endregion


    #region Universal Attribute
    internal class SynchronousCycleOB : Transformer<OB>
    {
        public SynchronousCycleOB()
            : base()
        {
            Parent = new OB();
        }
    }
    #endregion


    #region Universal Attribute
    internal class TechnologyEvent : Transformer<SWEventDefinition>
    {
        public TechnologyEvent()
            : base()
        {
            Parent = new SWEventDefinition();
        }
    }
    #endregion


    #region Universal Attribute
    internal class TechnologyEventOB : Transformer<OB>
    {
        public TechnologyEventOB()
            : base()
        {
            Parent = new OB();
        }
    }
    #endregion


    #region Universal Attribute
    internal class TimeDelayEvent : Transformer<SWEventDefinition>
    {
        public TimeDelayEvent()
            : base()
        {
            Parent = new SWEventDefinition();
        }
    }
    #endregion


    #region Universal Attribute
    internal class TimeDelayOB : Transformer<OB>
    {
        public TimeDelayOB()
            : base()
        {
            Parent = new OB();
        }
    }
    #endregion


    #region Universal Attribute
    internal class TimeError : Transformer<SWEventDefinition>
    {
        public TimeError()
            : base()
        {
            Parent = new SWEventDefinition();
        }
    }
    #endregion


    #region Universal Attribute
    /// <summary>
    /// Pairs with TimeError like the other event and OB classes, binding OB as Parent.
    /// </summary>
    internal class TimeErrorOB : Transformer<OB>
    {
        public TimeErrorOB()
            : base()
        {
            Parent = new OB();
        }
    }
    #endregion
}
