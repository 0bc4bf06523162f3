/*
 * Builds the ASOM_v07 upload layer: event and organization-block classes that re-parent their
 * ASOM_v06 versions, and a Transformator that picks one transformer per AS object. Each
 * Transformator constructor runs its base constructor and then InitInstance, which fills a table
 * from class or object IDs to one transformer instance each. AStoES looks up the transformer for
 * an object and delegates to it, passing itself as the transformator so the chosen transformer can
 * call back. When no entry matches, the object is rejected with -14 and no transformation runs.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07 {
    using System.Collections.Generic;

    using Siemens.Automation.OMSPlus.Managed;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
    using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;

    /// <summary>
    /// These classes derive from the ASOM_v06 versions. After the v06 constructor has run, they
    /// replace Parent with the OB or SWEventDefinition that resolves in this namespace.
    /// </summary>
    class TimeDelayOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v06.TimeDelayOB {
        public TimeDelayOB() {
            Parent = new OB();
        }
    }
    class TimeError : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v06.TimeError {
        public TimeError() {
            Parent = new SWEventDefinition();
        }
    }
    class TimeErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v06.TimeErrorOB {
        public TimeErrorOB() {
            Parent = new OB();
        }
    }
    class TimeOfDayEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v06.TimeOfDayEvent {
        public TimeOfDayEvent() {
            Parent = new SWEventDefinition();
        }
    }
    class TimeOfDayOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v06.TimeOfDayOB {
        public TimeOfDayOB() {
            Parent = new OB();
        }
    }

    /// <summary>
    /// TransformationEvent inherits the v06 TransformAStoES, so the TrafoDBNumber read and its
    /// code-10 rule apply unchanged.
    /// </summary>
    class TransformationEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v06.TransformationEvent {
        public TransformationEvent() {
            Parent = new SWEventDefinition();
        }
    }

    /// <summary>
    /// TransformationOB inherits the v06 TransformAStoES, which only checks its inputs.
    /// </summary>
    class TransformationOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v06.TransformationOB {
        public TransformationOB() {
            Parent = new OB();
        }
    }

    #region Transformator
    class Transformator
        : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator.PlusUploadAbstractTransformator {
        /// <summary>
        /// Maps a class or object ID to the transformer used for it. Each transformer instance is
        /// created once per Transformator and reused for every object that matches its key.
        /// </summary>
        private Dictionary<uint, ITransformer> m_TransformationObjects;

        /// <summary>
        /// Called by both constructors. The collection initializer calls Add, so two equal keys
        /// (for example, a GetEsInfoRid result equal to a literal key) make construction throw
        /// ArgumentException. The three ESINFO keys are computed here, at construction time.
        /// </summary>
        void InitInstance() {
            m_TransformationObjects =
                new Dictionary<uint, ITransformer> {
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
                                                             {2046u,
                                                              new PeripheralAccessError()},
                                                             {8398u, new TransformationEvent()},
                                                             {8439u, new LookAheadEvent()},
                                                             {3744u,
                                                              new SWEventDefinition()},
                                                             {2595u, new IArea()},
                                                             {2621u, new QArea()},
                                                             {2602u, new MArea()},
                                                             {2627u, new S7Timers()},
                                                             {2625u,
                                                              new S7Counters()},
                                                             {
                                                                 (uint)RidService.GetEsInfoRid(
                                                                     Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.ESINFO_CONSTANTS),
                                                                 new ConstantsGlobal()
                                                             },
                                                             {
                                                                 (uint)RidService.GetEsInfoRid(
                                                                     Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.ESINFO_RELATION),
                                                                 new TypeInstanceMapping()
                                                             },
                                                             {
                                                                 (uint)RidService.GetEsInfoRid(
                                                                     Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.ESINFO_CONTENT),
                                                                 new PlcContentInfo()
                                                             },
                                                             {8040u, new PlcProgramChange()}
                                                         };
        }

        /// <summary>
        /// Both constructors end in InitInstance, so the table exists before any call to AStoES.
        /// </summary>
        internal Transformator(ClientSession clientSession, IPlusLoadContext loadContext)
            : base(clientSession, loadContext) {
            InitInstance();
        }

        internal Transformator(IPlusLoadContext loadContext)
            : base(loadContext) {
            InitInstance();
        }

        /// <summary>
        /// Returns -14 when no transformer is found, which includes a null splAsObject. Otherwise
        /// it returns the chosen transformer's Error as is, and esInitializer is passed through
        /// without a check here.
        /// </summary>
        public override Error AStoES(IAsDataMapper splAsObject, IInitializationData esInitializer) {
            Error retVal = new Error();
            ITransformer transformatorObject = GetTransformatorObject(splAsObject);
            if (transformatorObject == null) {
                retVal.CompleteCode = -14L;
                return retVal;
            }
            retVal = transformatorObject.AStoES(splAsObject, esInitializer, this);
            return retVal;
        }

        /// <summary>
        /// Scans the keys and returns the transformer of the first key that the object either is a
        /// class of, according to IsClass, or matches exactly by RID. Because the first match wins
        /// and the enumeration order of Dictionary is not fixed by its contract, an object matching
        /// several keys depends on that order.
        /// </summary>
        private ITransformer GetTransformatorObject(IAsDataMapper splAsObject) {
            // A null object yields no transformer, which AStoES reports as -14.
            if (splAsObject == null)
                return null;
            foreach (var key in m_TransformationObjects.Keys) {
                // IsClass is tried first, and the exact RID comparison is the fallback when it
                // does not match.
                if (!splAsObject.IsClass(key)) {
                    if (splAsObject.RID.RID != key)
                        continue;
                }
                return m_TransformationObjects[key];
            }
            // Reached only when no key matched by class or by RID.
            return null;
        }
    }
    #endregion

    /// <summary>
    /// TypeInstanceMapping is registered under the ESINFO_RELATION key and takes SWObject as
    /// parent.
    /// </summary>
    class TypeInstanceMapping : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v06.TypeInstanceMapping {
        public TypeInstanceMapping() {
            Parent = new SWObject();
        }
    }

    /// <summary>
    /// UDT is registered under 3932 and takes DataType as parent.
    /// </summary>
    class UDT : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v06.UDT {
        public UDT() {
            Parent = new DataType();
        }
    }

    /// <summary>
    /// UpdateEvent is not itself a key in the table, while UpdateEventOB below is registered under
    /// 2658.
    /// </summary>
    class UpdateEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v06.UpdateEvent {
        public UpdateEvent() {
            Parent = new SWEventDefinition();
        }
    }

    class UpdateEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v06.UpdateEventOB {
        public UpdateEventOB() {
            Parent = new OB();
        }
    }
}
