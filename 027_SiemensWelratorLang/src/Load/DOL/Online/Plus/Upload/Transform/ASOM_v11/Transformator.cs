using System.Collections.Generic;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.Online.RidService;

// This case occurs because of multiple internal transformator classes which are used for different Asom object versions.
// The outdated transformator classes derive from a more recent ones and also get implicitly marked with the obsolete attribute
// by the compiler which is not supported and leads to the compiler warning.
#pragma warning disable 618
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v11
{
    /// <summary>
    /// Picks a converter for each uploaded object by class RID and hands the conversion to it.
    /// Classes declared in this namespace take precedence over same-named ones imported from
    /// ASOM_v10.
    /// </summary>
    internal class Transformator : PlusUploadAbstractTransformator
    {
        #region privates

        /// <summary>
        /// Maps class RID to converter. Each converter is built once per transformator and reused
        /// for every object.
        /// </summary>
        private Dictionary<uint, ITransformer> m_TransformationObjects;

        private void InitInstance()
        {
            // Each pair is added in turn, so a repeated key throws ArgumentException and
            // construction fails. That includes a RidService result equal to a literal key. The
            // first matching key wins, so entry order matters; the specific OB entries come before
            // the generic OB key 2610.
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

        #region publicves

        /// <summary>
        /// Constructor for Plus-Online-Transfer-Manager.
        /// </summary>
        /// <param name="clientSession">Provides information that is shared between the client and instances of Plus-Online-Transfer-Managers. </param>
        /// <param name="loadContext">Context object configuring the current load</param>
        internal Transformator(ClientSession clientSession, IPlusLoadContext loadContext)
            : base(clientSession, loadContext)
        {
            // Both constructors must fill the table, or the first lookup throws
            // NullReferenceException.
            InitInstance();
        }

        /// <summary>
        /// Constructor that can be used in a scenario where we don't have a OMSPlus ClientSession.
        /// </summary>.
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
            var result = new Error();
            // Retrieve the transformator to the given SPL object
            ITransformer transformatorObject = GetTransformatorObject(splAsObject);
            // -14 marks both a null object and an object that matches no key.
            if (transformatorObject == null)
            {
                result.CompleteCode = -14L;
                return result;
            }

            // Let it transform the give SPL object to an ES object
            result = transformatorObject.AStoES(splAsObject, esInitializer, this);
            // The converter's Error is returned as it is; the fresh one only serves the -14 path.
            return result;
        }
        #endregion // goverrides

        #region helpers

        /// <summary>
        /// Returns the converter of the first key the object belongs to by class or equals by exact
        /// RID. Returns null if there is none. Linear in the table size.
        /// </summary>
        private ITransformer GetTransformatorObject(IAsDataMapper splAsObject)
        {
            if (splAsObject == null)
            {
                return null;
            }

            foreach (uint dictionaryRid in m_TransformationObjects.Keys)
            {
                // Skips a key only when both the class test and the exact RID test fail.
                if (!splAsObject.IsClass(dictionaryRid) && splAsObject.RID.RID != dictionaryRid)
                {
                    continue;
                }

                return m_TransformationObjects[dictionaryRid];
            }

            return null;
        }

        #endregion // helpers
    }

    internal class TypeInstanceMapping : ASOM_v10.TypeInstanceMapping
    {
        public TypeInstanceMapping() {
            // The base constructor runs first and sets its own Parent; this assignment overwrites
            // it.
            Parent = new SWObject();
        }
    }

    internal class UDT : ASOM_v10.UDT
    {
        public UDT() {
            // Overwrites the parent chain the ASOM_v10 base constructor already built.
            Parent = new DataType();
        }
    }

    internal class UpdateEvent : ASOM_v10.UpdateEvent
    {
        public UpdateEvent() {
            // Parent is the event-definition converter, as for every event class.
            Parent = new SWEventDefinition();
        }
    }

    internal class UpdateEventOB : ASOM_v10.UpdateEventOB
    {
        public UpdateEventOB() {
            // Parent is the OB converter, as for every OB-side class.
            Parent = new OB(); }
    }
}
