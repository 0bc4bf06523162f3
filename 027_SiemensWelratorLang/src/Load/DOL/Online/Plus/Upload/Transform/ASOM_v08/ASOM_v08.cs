/*
 * Provides the ASOM_v08 object transformers and the Transformator that dispatches to them. Each
 * class derives from its ASOM_v07 counterpart and sets Parent to the matching parent type,
 * building a chain up through the hierarchy. At construction, the Transformator fills a map from
 * numeric ids to one shared transformer instance per id. AStoES looks up the first id that the
 * source object matches, either by class or by RID, and delegates to that transformer, passing
 * itself along. A source object with no match, or a null one, produces completion code -14.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
    internal class ObjectContainerChanges : ASOM_v07.ObjectContainerChanges
    {
        public ObjectContainerChanges()
        {
            // ObjectContainerChanges points directly at ASObjectSimple, so its chain is a single
            // step from the root.
            Parent = new ASObjectSimple();
        }
    }

    internal class PeripheralAccessError : ASOM_v07.PeripheralAccessError
    {
        public PeripheralAccessError()
        {
            // Event types in this file point at SWEventDefinition, so each one builds that event
            // definition chain when it is constructed.
            Parent = new SWEventDefinition();
        }
    }

    internal class PeripheralAccessErrorOB : ASOM_v07.PeripheralAccessErrorOB
    {
        public PeripheralAccessErrorOB()
        {
            // OB types in this file point at OB. Constructing one therefore also builds that OB
            // chain of parents.
            Parent = new OB();
        }
    }

    internal class PlcContentInfo : ASOM_v07.PlcContentInfo
    {
        public PlcContentInfo()
        {
            // PlcContentInfo is registered in the Transformator under the id that RidService
            // returns for ContentInfo, not under a literal id.
            Parent = new SWObject();
        }
    }

    internal class PlcProgramChange : ASOM_v07.PlcProgramChange
    {
        public PlcProgramChange()
        {
            // PlcProgramChange also points straight at ASObjectSimple. It is the last entry in the
            // Transformator map.
            Parent = new ASObjectSimple();
        }
    }

    internal class ProcessEvent : ASOM_v07.ProcessEvent
    {
        public ProcessEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class ProcessEventOB : ASOM_v07.ProcessEventOB
    {
        public ProcessEventOB()
        {
            Parent = new OB();
        }
    }

    internal class ProfileEvent : ASOM_v07.ProfileEvent
    {
        public ProfileEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class ProfileEventOB : ASOM_v07.ProfileEventOB
    {
        public ProfileEventOB()
        {
            Parent = new OB();
        }
    }

    internal class ProgramCycle : ASOM_v07.ProgramCycle
    {
        public ProgramCycle()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class ProgramCycleOB : ASOM_v07.ProgramCycleOB
    {
        public ProgramCycleOB()
        {
            Parent = new OB();
        }
    }

    internal class ProgrammingError : ASOM_v07.ProgrammingError
    {
        public ProgrammingError()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class ProgrammingErrorOB : ASOM_v07.ProgrammingErrorOB
    {
        public ProgrammingErrorOB()
        {
            Parent = new OB();
        }
    }

    internal class PullPlugEvent : ASOM_v07.PullPlugEvent
    {
        public PullPlugEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class PullPlugEventOB : ASOM_v07.PullPlugEventOB
    {
        public PullPlugEventOB()
        {
            Parent = new OB();
        }
    }

    internal class QArea : ASOM_v07.QArea
    {
        public QArea()
        {
            // QArea, S7Timers and S7Counters all point at ControllerArea.
            Parent = new ControllerArea();
        }
    }

    internal class RackStationFailure : ASOM_v07.RackStationFailure
    {
        public RackStationFailure()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class RackStationFailureOB : ASOM_v07.RackStationFailureOB
    {
        public RackStationFailureOB()
        {
            Parent = new OB();
        }
    }

    internal class S7Counters : ASOM_v07.S7Counters
    {
        public S7Counters()
        {
            Parent = new ControllerArea();
        }
    }

    internal class S7Timers : ASOM_v07.S7Timers
    {
        public S7Timers()
        {
            Parent = new ControllerArea();
        }
    }

    internal class StartupEvent : ASOM_v07.StartupEvent
    {
        public StartupEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class StartupOB : ASOM_v07.StartupOB
    {
        public StartupOB()
        {
            Parent = new OB();
        }
    }

    internal class StatusEvent : ASOM_v07.StatusEvent
    {
        public StatusEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class StatusEventOB : ASOM_v07.StatusEventOB
    {
        public StatusEventOB()
        {
            Parent = new OB();
        }
    }

    internal class SWEventDefinition : ASOM_v07.SWEventDefinition
    {
        public SWEventDefinition()
        {
            // SWEventDefinition itself is registered in the Transformator map, so a source object
            // that matches only its id is still handled.
            Parent = new EventDefinition();
        }
    }

    internal class SWObject : ASOM_v07.SWObject
    {
        public SWObject()
        {
            // SWObject points at ASObjectES and serves as the parent of TypeInstanceMapping and
            // PlcContentInfo here.
            Parent = new ASObjectES();
        }
    }

    internal class SynchronousCycleEvent : ASOM_v07.SynchronousCycleEvent
    {
        public SynchronousCycleEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class SynchronousCycleOB : ASOM_v07.SynchronousCycleOB
    {
        public SynchronousCycleOB()
        {
            Parent = new OB();
        }
    }

    internal class TechnologyEvent : ASOM_v07.TechnologyEvent
    {
        public TechnologyEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class TechnologyEventOB : ASOM_v07.TechnologyEventOB
    {
        public TechnologyEventOB()
        {
            Parent = new OB();
        }
    }

    internal class TimeDelayEvent : ASOM_v07.TimeDelayEvent
    {
        public TimeDelayEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    /// <summary>
    /// TimeDelayOB is registered in the Transformator map, alongside the other specific OB types.
    /// </summary>
    internal class TimeDelayOB : ASOM_v07.TimeDelayOB
    {
        public TimeDelayOB()
        {
            Parent = new OB();
        }
    }

    internal class TimeError : ASOM_v07.TimeError
    {
        public TimeError()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class TimeErrorOB : ASOM_v07.TimeErrorOB
    {
        public TimeErrorOB()
        {
            Parent = new OB();
        }
    }

    internal class TimeOfDayEvent : ASOM_v07.TimeOfDayEvent
    {
        public TimeOfDayEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class TimeOfDayOB : ASOM_v07.TimeOfDayOB
    {
        public TimeOfDayOB()
        {
            Parent = new OB();
        }
    }

    /// <summary>
    /// TransformationEvent is registered in the map, but TransformationOB is not, so an object
    /// matching only TransformationOB's class is not routed to it.
    /// </summary>
    internal class TransformationEvent : ASOM_v07.TransformationEvent
    {
        public TransformationEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class TransformationOB : ASOM_v07.TransformationOB
    {
        public TransformationOB()
        {
            Parent = new OB();
        }
    }

    internal class Transformator : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator.PlusUploadAbstractTransformator
    {
        /// <summary>
        /// Maps an id to the transformer that handles source objects of that id. Each instance is
        /// created once and reused for every AStoES call on this Transformator.
        /// </summary>
        private System.Collections.Generic.Dictionary<uint, ITransformer> m_TransformationObjects;

        /// <summary>
        /// Fills the id map. Both constructors must call this, because GetTransformatorObject
        /// enumerates the map and would throw a NullReferenceException on a null field.
        /// </summary>
        private void InitInstance()
        {
            // The collection initializer calls Add for each pair. A repeated key, including one
            // computed by RidService that equals a literal key, throws ArgumentException and makes
            // the constructor fail.
            m_TransformationObjects = new System.Collections.Generic.Dictionary<uint, ITransformer> {
                { 2574u, new DB() },
                { 2578u, new FB() },
                { 2579u, new FC() },
                { 2647u, new ProgramCycleOB() },
                { 2657u, new TimeOfDayOB() },
                { 2655u, new TimeDelayOB()           },
                { 2640u, new CyclicOB()             },
                { 2645u,   new ProcessEventOB()         },
                { 2637u,   new ACCcommunicationOB()      },
                { 2652u,   new StatusEventOB()          },
                { 2658u,   new UpdateEventOB()          },
                { 2646u,   new ProfileEventOB()         },
                { 2653u,   new SynchronousCycleOB()      },
                { 2654u,   new TechnologyEventOB()       },
                { 2643u,   new IOredundancyErrorOB()     },
                { 2639u, new CPUredundancyErrorOB()     },
                { 2656u,   new TimeErrorOB()           },
                { 2641u,   new DiagnosticErrorOB()      },
                { 2649u,   new PullPlugEventOB()         },
                { 2644u,   new PeripheralAccessErrorOB()   },
                { 2650u,   new RackStationFailureOB()   },
                { 2651u,   new StartupOB()             },
                { 2648u,   new ProgrammingErrorOB()      },
                { 2642u,   new IOaccessErrorOB()         },
                { 8440u,   new LookAheadOB()           },
                { 2610u,   new OB()                },
                { 3932u,   new UDT() },
                { 2099u,   new TimeOfDayEvent()     },
                { 2024u,   new CyclicEvent()          },
                { 2081u,   new SynchronousCycleEvent() },
                { 2046u,   new PeripheralAccessError()   },
                { 8398u,   new TransformationEvent()   },
                { 8439u,   new LookAheadEvent()        },
                { 0xe90u,   new SWEventDefinition()       },
                { 2595u,   new IArea()                },
                { 2621u,   new QArea()                },
                { 2602u,   new MArea()                },
                { 2627u,   new S7Timers()               },
                { 2625u,   new S7Counters()             },
                { (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.Info),   new ConstantsGlobal()        },
                { (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.TypeInst),   new TypeInstanceMapping()  },
                { (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.ContentInfo),   new PlcContentInfo()       },
                { 0x1f40u, new PlcProgramChange() }
            };
        }

        /// <summary>
        /// This constructor takes a client session, passes it and the load context to the base, and
        /// then builds the map.
        /// </summary>
        internal Transformator(Siemens.Automation.OMSPlus.Managed.ClientSession clientSession, Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.IPlusLoadContext loadContext) : base(clientSession, loadContext)
        {
            InitInstance();
        }

        /// <summary>
        /// This constructor passes only the load context to the base. The map is built the same way
        /// as in the other constructor.
        /// </summary>
        internal Transformator(Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.IPlusLoadContext loadContext) : base(loadContext)
        {
            InitInstance();
        }

        /// <summary>
        /// Resolves the transformer for the source object and delegates to it. No transformer is
        /// found for a null source object or for one that matches no id, and either case returns
        /// completion code -14.
        /// </summary>
        public override Siemens.Automation.OMSPlus.Managed.Error AStoES(Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper splAsObject, Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData esInitializer
        )
        {
            Siemens.Automation.OMSPlus.Managed.Error error = default;
            var transformationobject = GetTransformatorObject(splAsObject);
            if (transformationobject is null)
            {
                error.CompleteCode = -14;
                return error;
            }

            // Passes this Transformator to the chosen transformer, which lets the transformer see
            // the dispatching instance while it transforms. The transformer's error is returned
            // unchanged.
            error = transformationobject.AStoES(splAsObject, esInitializer, this);
            return error;
        }

        /// <summary>
        /// Linear scan over the map's keys. It returns null for a null source object and when
        /// nothing matches, and AStoES turns that null into -14.
        /// </summary>
        private ITransformer GetTransformatorObject(Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper splAsObject)
        {
            if (splAsObject is null)
            {
                return null;
            }

            // Returns the first matching key in the dictionary's enumeration order, not the most
            // specific one. If an object matches several ids, for example OB and CyclicOB, which
            // transformer handles it depends on that order.
            foreach (uint rid in m_TransformationObjects.Keys)
            {
                // An id matches either when the object reports it as a class it belongs to, or
                // when it equals the object's own RID. Either test alone is enough.
                if (splAsObject.IsClass(rid) || splAsObject.RID.RID == rid)
                {
                    return m_TransformationObjects[rid];
                }
            }

            return null;
        }
    }

    internal class TypeInstanceMapping : ASOM_v07.TypeInstanceMapping
    {
        public TypeInstanceMapping()
        {
            Parent = new SWObject();
        }
    }

    internal class UDT : ASOM_v07.UDT
    {
        public UDT()
        {
            // UDT points at DataType, whose chain continues through DataInterface.
            Parent = new DataType();
        }
    }

    internal class UpdateEvent : ASOM_v07.UpdateEvent
    {
        public UpdateEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class UpdateEventOB : ASOM_v07.UpdateEventOB
    {
        public UpdateEventOB()
        {
            // UpdateEventOB is registered in the Transformator map, while UpdateEvent is not.
            Parent = new OB();
        }
    }
}
