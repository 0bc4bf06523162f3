/*
 * Converts uploaded AS objects into ES initialization data, one transformer class per object kind,
 * for the ASOM v03 object model. Most classes only derive from their ASOM_v02 counterpart and
 * assign a newly built transformer to Parent in their constructor. SynchronousCycleEvent and
 * SynchronousCycleOB override TransformAStoES: each runs the inherited transformation first, then
 * reads further values from the AS object by numeric id and writes them as named attributes into
 * the IInitializationData. Transformator holds a dictionary from class or RID ids to one
 * transformer instance each; its AStoES finds the matching entry for an object and passes itself
 * to that transformer's AStoES.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;

using SPLDataAccess = Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using IInitializationData = Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData;
using IPlusLoadContext = Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.IPlusLoadContext;
using ClientSession = Siemens.Automation.OMSPlus.Managed.ClientSession;
using ISynchronousCycleEventData = Siemens.Welrator.Lang.Model.Blocks.ISynchronousCycleEventData;
using IOrganizationBlockEventDataAttributes = Siemens.Welrator.Lang.Model.Blocks.IOrganizationBlockEventDataAttributes;
using IExpandoInformationData = Siemens.Welrator.Lang.Model.Blocks.IExpandoInformationData;
using CoreBlob = Siemens.Automation.ObjectFrame.CoreBlob;
using OBEventUtilities = Siemens.Welrator.PlcLanguages.BlockLogic.OBEventUtilities;
using RidService = Siemens.Welrator.PlcLanguages.Online.RidService;

using OMSFlagsObject = Siemens.Automation.OMSPlus.Managed.FlagsObject;

using Error = Siemens.Automation.OMSPlus.Managed.Error;
using ErrorCode = Siemens.Automation.OMSPlus.Managed.ErrorCode;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
   
//**********************************************     SYNCHRONOUS CYCLE EVENT    **********************************************
    internal class SynchronousCycleEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.
        SynchronousCycleEvent
    {

        /// <summary>
        /// Unqualified names such as OB and DataType here resolve to the ASOM_v02 classes through
        /// the using directive, because this namespace declares no class with those names.
        /// </summary>
        public SynchronousCycleEvent()
        {
            Parent = new SWEventDefinition();
        }

        /// <summary>
        /// Stops at the first read that reports Failed and returns that error. Attributes already
        /// written by then stay in esInitializer, and the attributes after it are not written.
        /// </summary>
        internal override Error TransformAStoES(
           SPLDataAccess.IAsDataMapper splAsObject
           , IInitializationData esInitializer
           , IPlusTransformatorPrivate transformator)
        {
            Error error = new Error();
            
            // transformator is not checked here and is handed on unchanged to the inherited
            // transformation.
            if (esInitializer == null)
            {
                error.CompleteCode = -3L;
                return error;
            }
            if (splAsObject == null)
            {
                error.CompleteCode = -3L;
                return error;
            }

            // The inherited attributes are written first; the values read below are added only
            // when that step has not failed.
            error = base.TransformAStoES(splAsObject, esInitializer, transformator);
            if (error.Failed) return error;

            // One result variable is reused by every read block; each block assigns it before
            // testing it.
            IDataAccessResult result;
            {
                // TSY (in ASOM only to be used for Synchr-Cycle AND Clock-Memory!!!
                ushort dataCycleFactor;
                (result, dataCycleFactor) = splAsObject.TryGetData<ushort>(7568u);
                // Each block follows the same rule: Failed ends the method, a complete code of 10
                // leaves the attribute unset and goes on, and any other code writes the value.
                // Here the ushort is widened to uint before it is stored.
                if (result.Failed)
                    return result.ToOmspError();
                else if (result.ToOmspError().CompleteCode != 10L)
                    esInitializer.SetAttributeValue(typeof(ISynchronousCycleEventData),
                        "DataCycleFactor", (uint)dataCycleFactor);
            }
            {
                // IOS
                UInt32 iosystem;
                (result, iosystem) = splAsObject.TryGetData<UInt32>(7740u);
                if (result.Failed)
                    return result.ToOmspError();
                else if (result.ToOmspError().CompleteCode != 10L)
                    esInitializer.SetAttributeValue(typeof(ISynchronousCycleEventData),
                        "IOsystemNumber", iosystem);
            }
            {
                // TCA_Start
                uint dataCycleOffset;
                (result, dataCycleOffset) = splAsObject.TryGetData<uint>(7569u);
                if (result.Failed)
                    return result.ToOmspError();
                else if (result.ToOmspError().CompleteCode != 10L)
                    esInitializer.SetAttributeValue(typeof(ISynchronousCycleEventData),
                        "TCA_Start", dataCycleOffset);
            }
            {
                // TCA_Valid
                uint dataCycleGeneration;
                (result, dataCycleGeneration) = splAsObject.TryGetData<uint>(7570u);
                if (result.Failed)
                    return result.ToOmspError();
                else if (result.ToOmspError().CompleteCode != 10L)
                    esInitializer.SetAttributeValue(typeof(ISynchronousCycleEventData),
                        "TCA_Valid", dataCycleGeneration);
            }
            {
                // THR
                byte dataCycleThreshold;
                (result, dataCycleThreshold) = splAsObject.TryGetData<byte>(2076u);
                if (result.Failed)
                    return result.ToOmspError();
                else if (result.ToOmspError().CompleteCode != 10L)
                    esInitializer.SetAttributeValue(typeof(IOrganizationBlockEventDataAttributes),
                        "Threshold", (int)dataCycleThreshold);
            }
            {
                // force obligatory flag
                bool ForceFlag;
                // The Error from GetFlag replaces the one from the inherited transformation. The
                // attribute stores the negated flag, so a false flag writes AutomaticMinimum =
                // true.
                error = splAsObject.GetFlag(OMSFlagsObject.SynchrTakeOverMinCycleTime, out ForceFlag);
                if (error.Failed)
                    return error;
                else if (error.CompleteCode != 10L)
                    esInitializer.SetAttributeValue(typeof(ISynchronousCycleEventData),
                        "AutomaticMinimum", !ForceFlag);
            }

            // Returns the GetFlag result, so a complete code of 10 from that call reaches the
            // caller even though nothing failed.
            return error;
        }
    }

    //**********************************************     SYNCHRONOUS CYCLE OB    **********************************************
    internal class SynchronousCycleOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.
        SynchronousCycleOB
    {

        public SynchronousCycleOB()
        {
            Parent = new OB();
        }

        /// <summary>
        /// Runs the inherited SynchronousCycleOB transformation, then adds the allowed PIP list and
        /// the CACF value as expando attributes.
        /// </summary>
        internal override Error TransformAStoES(
            SPLDataAccess.IAsDataMapper splAsObject,
            IInitializationData esInitializer,
            IPlusTransformatorPrivate transformator)
        {
            Error error = new Error();

            // A missing transformator gives -105; a missing AS object or initializer gives -3. No
            // attribute is written in any of these cases.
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

            // The method returns this Error at the end; the reads below change what is returned
            // only when they fail.
            error = base.TransformAStoES(splAsObject, esInitializer, transformator);
            if (error.Failed)
                return error;

            // result is shared by the PIP and CACF blocks, like the read results in
            // SynchronousCycleEvent.
            IDataAccessResult result;
            {
                // PIP
                byte[] pip;
                (result, pip) = splAsObject.TryGetData<byte[]>(7739u);
                if (result.Failed)
                    return result.ToOmspError();
                else if (result.ToOmspError().CompleteCode != 10L)
                {
                    // An empty byte array gives an empty list, which is still turned into a blob
                    // and written.
                    List<UInt32> pipList = new List<uint>();

                    // The bytes are read in pairs, so i steps by two and each pair becomes one
                    // list entry.
                    for (int i = 0; i < pip.Length; i += 2)
                    { //comment: in ASOM they are stores as byte[]
                        // The first byte of a pair is the high byte. For example, the bytes 0x01
                        // and 0x02 give (0x01 << 8) | 0x02 = 0x0102 = 258.
                        UInt32 pipEntryInList = ((UInt32)pip[i] << 8) | pip[i + 1]; //2 byte for one SIMATIC global data->0
                        pipList.Add(pipEntryInList);
                    }

                    // The blob built from the decoded list is the attribute value, not the raw
                    // bytes read from the AS object.
                    CoreBlob attributeValue = OBEventUtilities.InitializeBinaryBlobFromPipList(pipList);

                    esInitializer.SetAttributeValue(typeof(IExpandoInformationData),
                        "SyncCycleObAllowedPIP", attributeValue);
                }
            }
            {
                // CACF
                ushort evntAcknowledgeFlag;
                (result, evntAcknowledgeFlag) = splAsObject.TryGetData<ushort>(7571u);
                // Same rule as the PIP read; the ushort is widened to int before it is stored.
                if (result.Failed)
                    return result.ToOmspError();
                else if (result.ToOmspError().CompleteCode != 10L)
                    esInitializer.SetAttributeValue(typeof(IExpandoInformationData),
                        "SyncCycleObCacf", (int)evntAcknowledgeFlag);
            }
            // Both expando attributes are now written or skipped; the inherited result is returned
            // unchanged.
            return error;
        }
    }

    //**********************************************     TECHNOLOGY EVENT    **********************************************
    internal class TechnologyEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.
        TechnologyEvent
    {
        public TechnologyEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    //**********************************************     TECHNOLOGY EVENT OB    **********************************************
    internal class TechnologyEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.
        TechnologyEventOB
    {
        public TechnologyEventOB()
        {
            Parent = new OB();
        }
    }

    //**********************************************     TIME DELAY EVENT    **********************************************
    internal class TimeDelayEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.
        TimeDelayEvent
    {
        public TimeDelayEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    //**********************************************     TIME DELAY OB    **********************************************
    internal class TimeDelayOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.
        TimeDelayOB
    {
        public TimeDelayOB()
        {
            Parent = new OB();
        }
    }

    //**********************************************     TIME ERROR    **********************************************
    internal class TimeError : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.
        TimeError
    {
        public TimeError()
        {
            Parent = new SWEventDefinition();
        }
    }

    //**********************************************     TIME ERROR OB    **********************************************
    internal class TimeErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.
        TimeErrorOB
    {
        public TimeErrorOB()
        {
            Parent = new OB();
        }
    }

    //**********************************************     TIME OF DAY EVENT    **********************************************
    internal class TimeOfDayEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.
        TimeOfDayEvent
    {
        public TimeOfDayEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    //**********************************************     TIME OF DAY OB    **********************************************
    internal class TimeOfDayOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.
        TimeOfDayOB
    {
        public TimeOfDayOB()
        {
            Parent = new OB();
        }
    }

    /// <summary>
    /// Dispatches an AS object to the transformer registered for its class or RID, using its own
    /// table instead of the one the base class loads.
    /// </summary>
    internal class Transformator : PlusUploadAbstractTransformator
    {
        /// <summary>
        /// new hides the protected base field of the same name. The base constructor still fills
        /// the base field, but the lookup in this class reads only this dictionary.
        /// </summary>
        private new Dictionary<uint, ITransformer> m_TransformationObjects;

        /// <summary>
        /// Builds the table once per Transformator. The same transformer instance then serves every
        /// matching object for as long as this Transformator lives.
        /// </summary>
        private void InitInstance()
        {
            // The collection initializer calls Add, which throws on a duplicate key. Every key,
            // including the three computed through RidService, must differ from all the others.
            m_TransformationObjects = new Dictionary<uint, ITransformer>()
            {
            { 2574u, new DB() },
            { 2578u, new FB() },
            { 2579u, new FC() },
            { 2647u, new ProgramCycleOB() },
            { 2657u, new TimeOfDayOB() },
            { 2655u, new TimeDelayOB() },
            { 2640u, new CyclicOB() },
            { 2645u, new ProcessEventOB() },
            { 2637u, new ACCcommunicationOB() },
            { 2652u, new StatusEventOB() },
            { 2658u, new UpdateEventOB() },
            { 2646u, new ProfileEventOB() },
            { 2653u, new SynchronousCycleOB() },
            { 2654u, new TechnologyEventOB() },
            { 2643u, new IOredundancyErrorOB() },
            { 2639u, new CPUredundancyErrorOB() },
            { 2656u, new TimeErrorOB() },
            { 2641u, new DiagnosticErrorOB() },
            { 2649u, new PullPlugEventOB() },
            { 2644u, new PeripheralAccessErrorOB() },
            { 2650u, new RackStationFailureOB() },
            { 2651u, new StartupOB() },
            { 2648u, new ProgrammingErrorOB() },
            { 2642u, new IOaccessErrorOB() },
            { 2610u, new OB() },
            { 3932u, new UDT() },
            { 2099u, new TimeOfDayEvent() },
            { 2024u, new CyclicEvent() },
            { 2081u, new SynchronousCycleEvent() },
            { 2046u, new PeripheralAccessError() },
            { 3744u, new SWEventDefinition() },
            { 2595u, new IArea() },
            { 2621u, new QArea() },
            { 2602u, new MArea() },
            { 2627u, new S7Timers() },
            { 2625u, new S7Counters() },
            { (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.Constants), new ConstantsGlobal() },
            { (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.TypeInstanceMapping), new TypeInstanceMapping() },
            { (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.PlcInfo), new PlcContentInfo() },
            };
        }

        /// <summary>
        /// Constructor for out of context using.
        /// </summary>
        /// <param name="clientSession">OMS+ Out-Proc client session from PIA</param>
        internal Transformator(ClientSession clientSession, IPlusLoadContext loadContext)
        : base(clientSession, loadContext)
        {
            // Runs after the base constructor has stored the session and context and filled the
            // base table, so this table is built last.
            InitInstance();
        }

        /// <summary>
        /// Constructor for in context using
        /// </summary>
        internal Transformator(IPlusLoadContext loadContext)
        : base(loadContext)
        {
            // Same order as the session constructor; only the client session stays unset in the
            // base.
            InitInstance();
        }

        /// <summary>
        /// Convert a AS-Object to a ES-Object
        /// </summary>
        /// <param name="splAsObject">AS-Object</param>
        /// <param name="esInitializer">ES-Object aquired from SPL</param>
        /// <returns>OMS+ error object</returns>
        public override Error AStoES(SPLDataAccess.IAsDataMapper splAsObject, IInitializationData esInitializer)
        {
            Error error = new Error();

            // A null AS object also yields null here, so it ends in the same -14 code as an
            // unknown class.
            ITransformer transformatorObject = GetTransformatorObject(splAsObject);
            if (transformatorObject == null)
            {
                // No transformer is called in this case, and the returned Error holds only this
                // code.
                error.CompleteCode = -14L;
            }
            else
            {
                // Passes this Transformator as the IPlusTransformatorPrivate argument, so the
                // transformer can call back into it, for example for the load context.
                error = transformatorObject.AStoES(splAsObject, esInitializer, this);
            }

            return error;
        }

        /// <summary> 
        /// Get the associated transformator object to a given rid/classId.
        /// </summary>
        /// <param name="splAsObject">AS-Object</param>
        /// <returns>Transformator object</returns>
        private ITransformer GetTransformatorObject(SPLDataAccess.IAsDataMapper splAsObject)
        {
            if (splAsObject == null)
                return null;

            // The keys are checked one at a time in the dictionary's enumeration order, so the
            // cost grows with the table size.
            foreach (uint transformID in m_TransformationObjects.Keys)
            {
                // An entry matches either by class test or by an exact RID value. When several
                // keys match, the first one reached in the enumeration wins.
                if (splAsObject.IsClass(transformID) || splAsObject.RID.RID == transformID)
                {
                    return m_TransformationObjects[transformID];
                }
            }

            // Reached when no key matches; AStoES turns this into the -14 code.
            return null;
        }
    }

//**********************************************     TYPE MAPPING     **********************************************
    internal class TypeInstanceMapping : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.
        TypeInstanceMapping
    {
        /// <summary>
        /// Takes its behaviour from the ASOM_v02 TypeInstanceMapping and only sets a new SWObject
        /// as Parent.
        /// </summary>
        public TypeInstanceMapping()
        {
            Parent = new SWObject();
        }
    }


//**********************************************     USER DEFINED TYPE     **********************************************
    internal class UDT : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.
     UDT
    {
        public UDT()
        {
            // DataType resolves to the ASOM_v02 class, because this namespace declares no
            // DataType.
            Parent = new DataType();
        }
    }

//**********************************************     UPDATE EVENT    **********************************************
    internal class UpdateEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.
        UpdateEvent
    {
        public UpdateEvent()
        {
            Parent = new SWEventDefinition();
        }

    }

//**********************************************     UPDATE OB    **********************************************
    internal class UpdateEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.
        UpdateEventOB
    {
        public UpdateEventOB()
        {
            Parent = new OB();
        }
    }

}
