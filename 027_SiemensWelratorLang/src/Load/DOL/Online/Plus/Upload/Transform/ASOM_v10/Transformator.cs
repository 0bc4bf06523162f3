/*
 * Maps SPL AS objects to ASOM_v10 transformers and runs the matching one. Each constructor calls
 * InitInstance after the base constructor, filling a table from RID keys to transformer instances
 * that live as long as this object. AStoES then asks GetTransformatorObject for the first key that
 * the object's class or its own RID matches, and hands the object, the initializer and this
 * Transformator to that transformer. When nothing matches, AStoES returns an Error with
 * CompleteCode -14 instead of throwing. The file also holds the ASOM_v10 TypeInstanceMapping, UDT,
 * UpdateEvent and UpdateEventOB types.
 */
using System.Collections.Generic;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.Online.RidService;

#pragma warning disable 618
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class Transformator : PlusUploadAbstractTransformator
    {
        #region privates

        /// <summary>
        /// Keyed by RID; each value is a single transformer instance, reused for every AStoES call
        /// on this Transformator.
        /// </summary>
        private Dictionary<uint, ITransformer> m_TransformationObjects;

        /// <summary>
        /// Builds the table and is called from both constructors. The collection initializer uses
        /// Dictionary.Add, so a duplicate key, such as a RidService-derived key equal to a literal
        /// one, throws during construction.
        /// </summary>
        private void InitInstance()
        {
            // Each entry also constructs that transformer's full Parent chain. For example, DB
            // builds Block, DataInterface, SWObject, ASObjectES and ASObjectSimple, which is five
            // Parent objects.
            m_TransformationObjects = new Dictionary<uint, ITransformer>
            {
                {2574u, new DB()},
                {2578u, new FB()},
                {2579u, new FC()},
                {2647u, new ProgramCycleOB()},
                {2657u, new TimeOfDayOB()},
                {2655u, new TimeDelayOB()},
                {2640u, new CyclicOB()},
                {2645u, new ProcessEventOB()},
                {2637u, new ACCcommunicationOB()},
                {2652u, new StatusEventOB()},
                {2658u, new UpdateEventOB()},
                {2646u, new ProfileEventOB()},
                {2653u, new SynchronousCycleOB()},
                {2654u, new TechnologyEventOB()},
                {2643u, new IOredundancyErrorOB()},
                {2639u, new CPUredundancyErrorOB()},
                {2656u, new TimeErrorOB()},
                {2641u, new DiagnosticErrorOB()},
                {2649u, new PullPlugEventOB()},
                {2644u, new PeripheralAccessErrorOB()},
                {2650u, new RackStationFailureOB()},
                {2651u, new StartupOB()},
                {2648u, new ProgrammingErrorOB()},
                {2642u, new IOaccessErrorOB()},
                {8440u, new LookAheadOB()},
                {2610u, new OB()},
                {3932u, new UDT()},
                {2099u, new TimeOfDayEvent()},
                {2024u, new CyclicEvent()},
                {2081u, new SynchronousCycleEvent()},
                {2046u, new PeripheralAccessError()},
                {8398u, new TransformationEvent()},
                {4642u, new IpoEvent()},
                {8439u, new LookAheadEvent()},
                {3744u, new SWEventDefinition()},
                {2595u, new IArea()},
                {2621u, new QArea()},
                {2602u, new MArea()},
                {2627u, new S7Timers()},
                {2625u, new S7Counters()},
                {(uint)RidService.GetEsInfoRid(EsSourceInfoShape.GLOBALCONSTANTS), new ConstantsGlobal()},
                {(uint)RidService.GetEsInfoRid(EsSourceInfoShape.TYPEINSTANCEMAPPING), new TypeInstanceMapping()},
                {(uint)RidService.GetEsInfoRid(EsSourceInfoShape.CONTENTHEADER), new PlcContentInfo()},
                {8040u, new PlcProgramChange()},
            };
        }

        #endregion // privates

        #region publics

        /// <summary>
        /// Constructor for Plus-Online-Transfer-Manager.
        /// </summary>
        /// <param name="clientSession">Provides information that is shared between the client and instances of Plus-Online-Transfer-Managers. </param>
        /// <param name="loadContext">Context object configuring the current load</param>
        internal Transformator(ClientSession clientSession, IPlusLoadContext loadContext)
            : base(clientSession, loadContext)
        {
            InitInstance();
        }

        /// <summary>
        /// Constructor that can be used in a scenario where we don't have a OMSPlus ClientSession.
        /// </summary>
        /// <param name="loadContext">Context object configuring the current load</param>
        internal Transformator(IPlusLoadContext loadContext)
            : base(loadContext)
        {
            InitInstance();
        }

        #endregion // publics

        #region overrides

        /// <see cref="PlusUploadAbstractTransformator"/>
        public override Error AStoES(IAsDataMapper splAsObject, IInitializationData esInitializer)
        {
            // This Error is returned only on the failure path; on success it is replaced by the
            // transformer's own Error.
            var error = new Error();
            // Look up the transformator responsible for the given SPL object
            ITransformer transformer = GetTransformatorObject(splAsObject);
            if (transformer == null)
            {
                // Both a null splAsObject and an object that matches no key reach this branch.
                error.CompleteCode = -14L;
                return error;
            }

            // Let it transform the given SPL object to an ES object
            error = transformer.AStoES(splAsObject, esInitializer, this);
            return error;
        }

        #endregion // overrides

        #region helpers

        private ITransformer GetTransformatorObject(IAsDataMapper splAsObject)
        {
            if (splAsObject == null)
            {
                return null;
            }

            // Keys are tried in the dictionary's enumeration order and the first match wins. An
            // object that matches several keys gets the transformer of whichever key comes first.
            foreach (uint rid in m_TransformationObjects.Keys)
            {
                // A key matches either through IsClass or when it equals the object's own RID
                // value.
                if (splAsObject.IsClass(rid) || splAsObject.RID.RID == rid)
                {
                    return m_TransformationObjects[rid];
                }
            }

            // No key matched; AStoES reports this as CompleteCode -14.
            return null;
        }

        #endregion // helpers
    }

    /// <summary>
    /// ASOM_v10 TypeInstanceMapping, registered under the RidService TYPEINSTANCEMAPPING key; its
    /// Parent is a new SWObject.
    /// </summary>
    internal class TypeInstanceMapping : ASOM_v09.TypeInstanceMapping
    {
        public TypeInstanceMapping() {
            Parent = new SWObject(); }
    }

    /// <summary>
    /// UDT sits under DataType, so its chain runs DataType, DataInterface, SWObject, ASObjectES,
    /// ASObjectSimple.
    /// </summary>
    internal class UDT : ASOM_v09.UDT
    {
        public UDT() {
            Parent = new DataType(); }
    }

    /// <summary>
    /// ASOM_v10 UpdateEvent, derived from ASOM_v09 and parented by a new SWEventDefinition.
    /// </summary>
    internal class UpdateEvent : ASOM_v09.UpdateEvent
    {
        public UpdateEvent() {
            Parent = new SWEventDefinition(); }
    }

    /// <summary>
    /// Listed in the table; its Parent is a new OB, which brings the usual eight-level chain down
    /// to ASObjectSimple.
    /// </summary>
    internal class UpdateEventOB : ASOM_v09.UpdateEventOB
    {
        public UpdateEventOB() {
            Parent = new OB(); }
    }
}
