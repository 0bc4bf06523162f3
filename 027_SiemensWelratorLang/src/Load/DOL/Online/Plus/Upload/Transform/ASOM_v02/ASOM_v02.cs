using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;

using SPLDataAccess = Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using IInitializationData = Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData;
using Constants = Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Constants;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;
using CoreBlob = Siemens.Automation.ObjectFrame.CoreBlob;
using ICoreAttributes = Siemens.Automation.ObjectFrame.ICoreAttributes;
using ISubtypeIdentifier = Siemens.Welrator.PlcLanguages.BlockLogic.ISubtypeIdentifier;
using OBEventUtilities = Siemens.Welrator.PlcLanguages.BlockLogic.OBEventUtilities;

using Error = Siemens.Automation.OMSPlus.Managed.Error;
using FlagsObject = Siemens.Automation.OMSPlus.Managed.FlagsObject;
using ErrorCode = Siemens.Automation.OMSPlus.Managed.ErrorCode;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02
{
    /// <summary>
    /// This class represents the transformer object class of a simple AS object
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class ASObjectSimple : ASOM_v01.ASObjectSimple
    {
        public ASObjectSimple()
        {
            // This is the root of the v02 parent chain, so it has no parent.
            Parent = null;
        }
    }

    /// <summary>
    /// This class represents the transformer object class of an ES AS object
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class ASObjectES : ASOM_v01.ASObjectES
    {
        public ASObjectES()
        {
            Parent = new ASObjectSimple();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of an event definition object
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class EventDefinition : ASOM_v01.EventDefinition
    {
        public EventDefinition()
        {
            Parent = new ASObjectSimple();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of an application event object
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class ApplicationEvent : ASOM_v01.ApplicationEvent
    {
        public ApplicationEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a controller area
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class ControllerArea : ASOM_v01.ControllerArea
    {
        public ControllerArea()
        {
            Parent = null;
        }
    }

    /// <summary>
    /// This class represents the transformer object class of the input area
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class IArea : ASOM_v01.IArea
    {
        public IArea()
        {
            Parent = new ControllerArea();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of the memory area
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class MArea : ASOM_v01.MArea
    {
        public MArea()
        {
            Parent = new ControllerArea();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a data interface
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class DataInterface : ASOM_v01.DataInterface
    {
        public DataInterface()
        {
            Parent = new SWObject();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a data type
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class DataType : ASOM_v01.DataType
    {
        public DataType()
        {
            Parent = new DataInterface();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a block
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class Block : ASOM_v01.Block
    {
        public Block()
        {
            Parent = new DataInterface();
        }

        /// <summary>
        /// Order matters: the null guards run first, then the inherited attributes, then the block
        /// header. A failure at any step returns at once and skips the later steps.
        /// </summary>
        internal override Error TransformAStoES(SPLDataAccess.IAsDataMapper splAsObject, IInitializationData esInitializer,
                                                IPlusTransformatorPrivate transformator)
        {
            Error error = new Error();

            if (transformator == null)
            {
                // A null transformator is reported as -105. A null object or initializer is
                // reported as -3.
                error.CompleteCode = -105L;
                return error;
            }
            if (splAsObject == null)
            {
                error.CompleteCode = -3L;
                return error;
            }
            if (esInitializer == null)
            {
                error.CompleteCode = -3L;
                return error;
            }

            // The inherited attributes are transferred first. If that fails, the header is never
            // read.
            error = base.TransformAStoES(splAsObject, esInitializer, transformator);
            if (error.Failed)
                return error;

            // block header
            IDataAccessResult result;
            byte[] header;
            (result, header) = splAsObject.TryGetData<byte[]>(4578u);
            if (result.Failed)
                return result.ToOmspError();
            // A complete code of 10 means the header is not to be transferred. No attribute is
            // set, and that code is returned unchanged.
            if (result.ToOmspError().CompleteCode != 10L)
            {
                // An empty header sets nothing and returns the read result as it is.
                if (header.Length == 0)
                    return result.ToOmspError();

                BlockClass blockType = transformator.GetBlockType(splAsObject);
                if (blockType == BlockClass.DB)
                {
                    // Bytes 4 and 5 give the DB technology in machine byte order, which is
                    // little-endian on .NET Framework. For example, 0x02 0x00 gives 2. This is
                    // only done for blocks classed as DB.
                    DataBlockTechnology technology = (DataBlockTechnology)BitConverter.ToUInt16(header, 4);
                    esInitializer.SetAttributeValue(typeof(IGeneralDataBlockSourceData), "Technology", technology);
                }

                // The subtype service is fetched through the DLC manager of the load context on
                // every call. That requires transformator.LoadContext and its WorkingContext to be
                // set.
                ISubtypeIdentifier subtypeIdentifier = (ISubtypeIdentifier)transformator.LoadContext.WorkingContext.DlcManager.Load("PlcLanguages.BlockLogic.CompilerDescriptionService");
                // Bytes 6 and 7 are read as a signed subtype number. The service then maps it,
                // together with the block class, to a subtype string.
                short subtypeNumber = BitConverter.ToInt16(header, 6);
                string subtype = subtypeIdentifier.GetSubtypeString(blockType, subtypeNumber);
                esInitializer.SetAttributeValue(typeof(ICoreAttributes), "Subtype", subtype);

                string compatibilityVersion = string.Concat(header[17].ToString(), ".", header[18].ToString(), ".",
                                                            header[19].ToString(), ".", header[20].ToString());
                esInitializer.SetAttributeValue(typeof(IExpandoInformationData), "CompatibilityVersion", compatibilityVersion);
            }

            // The return value is the read's own result, not the inherited one, so a non-failing
            // code from the header read reaches the caller.
            return result.ToOmspError();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a functional object
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class FunctionalObject : ASOM_v01.FunctionalObject
    {
        public FunctionalObject()
        {
            Parent = new Block();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a functional object with DB
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class FunctionalObjectWithDB : ASOM_v01.FunctionalObjectWithDB
    {
        public FunctionalObjectWithDB()
        {
            Parent = new FunctionalObject();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a DB
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class DB : ASOM_v01.DB
    {
        public DB()
        {
            Parent = new Block();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a FB
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class FB : ASOM_v01.FB
    {
        public FB()
        {
            Parent = new FunctionalObjectWithDB();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a FC
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class FC : ASOM_v01.FC
    {
        public FC()
        {
            Parent = new FunctionalObject();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of an OB
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class OB : ASOM_v01.OB
    {
        public OB()
        {
            Parent = new FunctionalObjectWithDB();
        }

        internal override Error TransformAStoES(SPLDataAccess.IAsDataMapper splAsObject, IInitializationData esInitializer,
                                                IPlusTransformatorPrivate transformator)
        {
            Error error = new Error();

            if (transformator == null)
            {
                error.CompleteCode = -105L;
                return error;
            }
            if (splAsObject == null)
            {
                error.CompleteCode = -3L;
                return error;
            }
            if (esInitializer == null)
            {
                error.CompleteCode = -3L;
                return error;
            }

            error = base.TransformAStoES(splAsObject, esInitializer, transformator);
            if (error.Failed)
                return error;

            // PIP
            IDataAccessResult result;
            ushort pip;
            (result, pip) = splAsObject.TryGetData<ushort>(4560u);
            if (result.Failed)
                return result.ToOmspError();
            else if (result.ToOmspError().CompleteCode != 10L)
                esInitializer.SetAttributeValue(typeof(IOBInfoData), "PIP", (uint)pip);

            // The inherited result is returned here, not the PIP read result.
            return error;
        }
    }

    /// <summary>
    /// This class represents the transformer object class of the global constants
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class ConstantsGlobal : Transformer<SWObject>
    {
        public ConstantsGlobal()
        {
            Parent = new SWObject();
        }

        /// <summary>
        /// This calls this class's own TransformAStoES directly. The Parent set in the constructor
        /// is not used on this path.
        /// </summary>
        public override Error AStoES(SPLDataAccess.IAsDataMapper splAsObject, IInitializationData esInitializer,
                                     IPlusTransformatorPrivate transformator)
        {
            return TransformAStoES(splAsObject, esInitializer, transformator);
        }

        internal override Error TransformAStoES(SPLDataAccess.IAsDataMapper splAsObject, IInitializationData esInitializer,
                                                IPlusTransformatorPrivate transformator)
        {
            Error error = new Error();

            if (transformator == null)
            {
                error.CompleteCode = -105L;
                return error;
            }
            if (splAsObject == null)
            {
                error.CompleteCode = -3L;
                return error;
            }
            if (esInitializer == null)
            {
                error.CompleteCode = -3L;
                return error;
            }

            // timestamp
            IDataAccessResult result;
            DateTime timestamp;
            (result, timestamp) = splAsObject.TryGetData<DateTime>(2453u);
            if (result.Failed)
                return result.ToOmspError();
            else if (result.ToOmspError().CompleteCode != Constants.cc_ACCES_NOT_REQUIRED_SPL)
                esInitializer.SetAttributeValue(typeof(ITimestampData), "structTimestamp", timestamp);

            return error;
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a cyclic event object
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class CyclicEvent : ASOM_v01.CyclicEvent
    {
        public CyclicEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a cyclic OB
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class CyclicOB : ASOM_v01.CyclicOB
    {
        public CyclicOB()
        {
            Parent = new OB();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a process event object
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class ProcessEvent : ASOM_v01.ProcessEvent
    {
        public ProcessEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a process event OB
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class ProcessEventOB : ASOM_v01.ProcessEventOB
    {
        public ProcessEventOB()
        {
            Parent = new OB();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a time error event object
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class TimeError : ASOM_v01.TimeError
    {
        public TimeError()
        {
            Parent = new SWEventDefinition();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a time error OB
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class TimeErrorOB : ASOM_v01.TimeErrorOB
    {
        public TimeErrorOB()
        {
            Parent = new OB();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of an ACC communication event object
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class ACCcommunicationEvent : ASOM_v01.ACCcommunicationEvent
    {
        public ACCcommunicationEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of an ACC communication OB
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class ACCcommunicationOB : ASOM_v01.ACCcommunicationOB
    {
        public ACCcommunicationOB()
        {
            Parent = new OB();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a programming error event object
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class ProgrammingError : ASOM_v01.ProgrammingError
    {
        public ProgrammingError()
        {
            Parent = new SWEventDefinition();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a programming error OB
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class ProgrammingErrorOB : ASOM_v01.ProgrammingErrorOB
    {
        public ProgrammingErrorOB()
        {
            Parent = new OB();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a diagnostic error object
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class DiagnosticError : ASOM_v01.DiagnosticError
    {
        public DiagnosticError()
        {
            Parent = new SWEventDefinition();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a diagnostic error OB
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class DiagnosticErrorOB : ASOM_v01.DiagnosticErrorOB
    {
        public DiagnosticErrorOB()
        {
            Parent = new OB();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of an IO access error object
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class IOaccessError : ASOM_v01.IOaccessError
    {
        public IOaccessError()
        {
            Parent = new SWEventDefinition();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of an IO access error OB
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class IOaccessErrorOB : ASOM_v01.IOaccessErrorOB
    {
        public IOaccessErrorOB()
        {
            Parent = new OB();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a peripheral access error object
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class PeripheralAccessError : ASOM_v01.PeripheralAccessError
    {
        public PeripheralAccessError()
        {
            Parent = new SWEventDefinition();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a peripheral access error OB
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class PeripheralAccessErrorOB : ASOM_v01.PeripheralAccessErrorOB
    {
        public PeripheralAccessErrorOB()
        {
            Parent = new OB();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a maximum cycle time error event object
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class MaxCycleTimeError : Transformer<SWEventDefinition>

    {
        /// <summary>
        /// Unlike its siblings, this converter derives straight from
        /// Transformer&lt;SWEventDefinition&gt; and not from the v01 class, so it adds no
        /// v01-specific attributes.
        /// </summary>
        public MaxCycleTimeError()
        {
            Parent = new SWEventDefinition();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of an EventDefinition object
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class StatusEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v01.StatusEvent
    {
        public StatusEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of an OB41 (ASOM v3.1)
    /// </summary>
    internal class StatusEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v01.StatusEventOB
    {
        public StatusEventOB()
        {
            Parent = new OB();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a restart event object
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class ProfileEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v01.ProfileEvent
    {
        public ProfileEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of an ProfileEvent OB
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class ProfileEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v01.ProfileEventOB
    {
        public ProfileEventOB()
        {
            Parent = new OB();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a IO-redunancy error event object
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class IOredundancyError : ASOM_v01.IOredundancyError
    {
        public IOredundancyError()
        {
            Parent = new SWEventDefinition();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a IO-redunancy error OB
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class IOredundancyErrorOB : ASOM_v01.IOredundancyErrorOB
    {
        public IOredundancyErrorOB()
        {
            Parent = new OB();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a CPU-redunancy error event object
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class CPUredundancyError : ASOM_v01.CPUredundancyError
    {
        public CPUredundancyError()
        {
            Parent = new SWEventDefinition();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a CPU-redunancy error OB
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class CPUredundancyErrorOB : ASOM_v01.CPUredundancyErrorOB
    {
        public CPUredundancyErrorOB()
        {
            Parent = new OB();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a pulled plug event object
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class PullPlugEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v01.PullPlugEventOB
    {
        public PullPlugEventOB()
        {
            Parent = new OB();
        }

    }

    /// <summary>
    /// This class represents the transformer object class of a rack or station failure OB
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class RackStationFailureOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v01.RackStationFailureOB
    {
        public RackStationFailureOB()
        {
            Parent = new OB();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a startup OB
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class StartupOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v01.StartupOB
    {
        public StartupOB()
        {
            Parent = new OB();
        }

        internal override Error TransformAStoES(SPLDataAccess.IAsDataMapper splAsObject, IInitializationData esInitializer,
                                                IPlusTransformatorPrivate transformator)
        {
            Error error = new Error();

            if (transformator == null)
            {
                // This converter reports every null argument with cc_InvalidNullHandle, not with
                // -105 or -3.
                error.CompleteCode = Constants.cc_InvalidNullHandle;
                return error;
            }
            if (splAsObject == null)
            {
                error.CompleteCode = Constants.cc_InvalidNullHandle;
                return error;
            }
            if (esInitializer == null)
            {
                error.CompleteCode = Constants.cc_InvalidNullHandle;
                return error;
            }

            // Only the inherited attributes are copied from the controller. The CACF value below
            // is a constant and is not read.
            error = base.TransformAStoES(splAsObject, esInitializer, transformator);
            if (error.Failed)
                return error;

            //SERVICE
            //(Retain - no constant stored in ASOM)
            //(Hotrestart - no constant stored in ASOM)
            //(Warmrestart - no constant stored in ASOM)
            //(Coldrestart - no constant stored in ASOM)
            //(Mannualstart - no constant stored in ASOM)

            //CACF
            esInitializer.SetAttributeValue(typeof(IStartupEventData), Constants.StartupOB_CACF_String, 3);  //always CMOD = 3 ("synchronous event error in case of incorrect order of event notification")

            //PIP    
            // OB 100 is allowed in packaging 
            // (completely in compiler for TIA)

            return error;
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a time-of-day event object
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class TimeOfDayEvent : ASOM_v01.TimeOfDayEvent
    {
        public TimeOfDayEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a time-of-day OB
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class TimeOfDayOB : ASOM_v01.TimeOfDayOB
    {
        public TimeOfDayOB()
        {
            Parent = new OB();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a Synchronous-Cycle-Event object
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class SynchronousCycleEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v01.SynchronousCycleEvent
    {
        public SynchronousCycleEvent()
        {
            Parent = new SWEventDefinition();
        }

        /// <summary>
        /// There is no null check on transformator here. It is passed on to the base implementation
        /// unchanged.
        /// </summary>
        internal override Error TransformAStoES(SPLDataAccess.IAsDataMapper splAsObject, IInitializationData esInitializer, IPlusTransformatorPrivate transformator)
        {
            Error error = new Error();

            if (esInitializer == null)
            {
                error.CompleteCode = Constants.cc_InvalidNullHandle;
                return error;
            }
            if (splAsObject == null)
            {
                error.CompleteCode = Constants.cc_InvalidNullHandle;
                return error;
            }

            error = base.TransformAStoES(splAsObject, esInitializer, transformator);
            if (error.Failed)
                return error;

            // TSY (in ASOM only to be used for Synchr-Cycle AND Clock-Memory!!!
            {
                ushort dataCycleFactor;
                IDataAccessResult result;
                (result, dataCycleFactor) = splAsObject.TryGetData<ushort>(Constants.SynchronousCycle_TSY);
                if (result.Failed)
                    return result.ToOmspError();
                else if (result.ToOmspError().CompleteCode != Constants.cc_ACCES_NOT_REQUIRED_SPL)
                    esInitializer.SetAttributeValue(typeof(ISynchronousCycleEventData), Constants.SynchronousCycleEvent_DataCyclFactor_String, (uint)dataCycleFactor);
            }
            // IOS
            {
                UInt32 iosystem;
                IDataAccessResult result;
                (result, iosystem) = splAsObject.TryGetData<UInt32>(Constants.SynchronousCycle_IOS);
                if (result.Failed)
                    return result.ToOmspError();
                else if (result.ToOmspError().CompleteCode != Constants.cc_ACCES_NOT_REQUIRED_SPL)
                    esInitializer.SetAttributeValue(typeof(ISynchronousCycleEventData), Constants.SynchronousCycleEvent_IOsystem_String, iosystem);
            }
            // TCA_Start
            {
                uint dataCycleOffset;
                IDataAccessResult result;
                (result, dataCycleOffset) = splAsObject.TryGetData<uint>(Constants.SynchronousCycle_TCA_Start);
                if (result.Failed)
                    return result.ToOmspError();
                else if (result.ToOmspError().CompleteCode != Constants.cc_ACCES_NOT_REQUIRED_SPL)
                    esInitializer.SetAttributeValue(typeof(ISynchronousCycleEventData), Constants.SynchronousCycleEvent_TCA_Start_String, dataCycleOffset);
            }
            // TCA_Valid
            {
                uint dataCycleGeneration;
                IDataAccessResult result;
                (result, dataCycleGeneration) = splAsObject.TryGetData<uint>(Constants.SynchronousCycle_TCA_Valid);
                if (result.Failed)
                    return result.ToOmspError();
                else if (result.ToOmspError().CompleteCode != Constants.cc_ACCES_NOT_REQUIRED_SPL)
                    esInitializer.SetAttributeValue(typeof(ISynchronousCycleEventData), Constants.SynchronousCycleEvent_TCA_Valid_String, dataCycleGeneration);
            }

            // THR
            {
                byte dataCycleThreshold;
                IDataAccessResult result;
                (result, dataCycleThreshold) = splAsObject.TryGetData<byte>(Constants.ASOM_THRESHOLD);
                if (result.Failed)
                    return result.ToOmspError();
                else if (result.ToOmspError().CompleteCode != Constants.cc_ACCES_NOT_REQUIRED_SPL)
                    esInitializer.SetAttributeValue(typeof(IOrganizationBlockEventDataAttributes), "Threshold", (int)dataCycleThreshold);
            }

            // force obligatory flag
            bool ForceFlag;
            // AutomaticMinimum is stored as the inverse of the flag, so a set
            // SynchrTakeOverMinCycleTime flag gives false.
            error = splAsObject.GetFlag(FlagsObject.SynchrTakeOverMinCycleTime, out ForceFlag);
            if (error.Failed)
                return error;
            else if (error.CompleteCode != Constants.cc_ACCES_NOT_REQUIRED_SPL)
                esInitializer.SetAttributeValue(typeof(ISynchronousCycleEventData), Constants.SynchronousCycleEvent_AutomaticMinimum_String, !ForceFlag);

            // The flag read's result is returned, so its non-failing code reaches the caller.
            return error;
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a Synchronous-Cycle-Event object
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class SynchronousCycleOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v01.SynchronousCycleOB
    {
        public SynchronousCycleOB()
        {
            Parent = new OB();
        }

        internal override Error TransformAStoES(SPLDataAccess.IAsDataMapper splAsObject, IInitializationData esInitializer, IPlusTransformatorPrivate transformator)
        {
            Error error = new Error();

            if (transformator == null)
            {
                error.CompleteCode = Constants.cc_InvalidNullHandle;
                return error;
            }
            if (splAsObject == null)
            {
                error.CompleteCode = Constants.cc_InvalidNullHandle;
                return error;
            }
            if (esInitializer == null)
            {
                error.CompleteCode = Constants.cc_InvalidNullHandle;
                return error;
            }

            error = base.TransformAStoES(splAsObject, esInitializer, transformator);
            if (error.Failed)
                return error;

            // PIP
            {
                byte[] pip;
                IDataAccessResult result;
                (result, pip) = splAsObject.TryGetData<byte[]>(Constants.SynchronousCycleOB_PIP);
                if (result.Failed)
                    return result.ToOmspError();
                else if (result.ToOmspError().CompleteCode != Constants.cc_ACCES_NOT_REQUIRED_SPL)
                {
                    List<UInt32> pipList = new List<uint>();

                    // The entries are packed two bytes each, high byte first. For example, bytes
                    // 0x01 0x02 give 258.
                    for (int i = 0; i < pip.Length; i += 2)
                    { //comment: in ASOM they are stores as byte[]
                        UInt32 pipEntryInList = ((UInt32)pip[i] << 8) | pip[i + 1]; //2 byte for one SIMATIC global data->0
                        pipList.Add(pipEntryInList);
                    }

                    // The list of process image partitions is packed into one binary blob for the
                    // expando attribute.
                    CoreBlob attributeValue = OBEventUtilities.InitializeBinaryBlobFromPipList(pipList);

                    esInitializer.SetAttributeValue(typeof(IExpandoInformationData), Constants.SynchronousCycleOB_AllowedPIP_String, attributeValue);
                }
            }

            // CACF
            {
                // The acknowledge flag is read as a signed short and widened to int, so 0xFFFF
                // becomes -1.
                short evntAcknowledgeFlag;
                IDataAccessResult result;
                (result, evntAcknowledgeFlag) = splAsObject.TryGetData<short>(Constants.SynchronousCycleOB_CACF);
                if (result.Failed)
                    return result.ToOmspError();
                else if (result.ToOmspError().CompleteCode != Constants.cc_ACCES_NOT_REQUIRED_SPL)
                    esInitializer.SetAttributeValue(typeof(IExpandoInformationData), Constants.SynchronousCycleOB_CACF_String, (int)evntAcknowledgeFlag);
            }

            return error;
        }
    }

    /// <summary>
    /// This is the v02 technology event converter, which hangs under SWEventDefinition.
    /// </summary>
    internal class TechnologyEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v01.TechnologyEvent
    {
        public TechnologyEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    /// <summary>
    /// This is the v02 technology event OB converter, which hangs under OB.
    /// </summary>
    internal class TechnologyEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v01.TechnologyEventOB
    {
        public TechnologyEventOB()
        {
            Parent = new OB();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a TimeDelay - Event object
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class TimeDelayEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v01.TimeDelayEvent
    {
        public TimeDelayEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a TimeDelay - OB object
    /// (Version 02 of SimaticManager).
    /// </summary>
    internal class TimeDelayOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v01.TimeDelayOB
    {
        public TimeDelayOB()
        {
            Parent = new OB();
        }
    }

    /// <summary>
    /// This class represents the transformer object class of a TimeStamp object (v02...)
    /// </summary>
    internal class ScheduledTimeDateEvent : ASOM_v01.TimeOfDayEvent
    {
        public ScheduledTimeDateEvent()
        {
            Parent = new SWEventDefinition();
        }
    }
}
