/*
 * Builds the v12 layer of upload transformation classes and the dispatcher that chooses a
 * transformer for each uploaded object. The classes before and after Transformator derive from
 * their v11 namesakes and replace the inherited Parent in their constructors, just as the v11
 * layer does. When constructed, Transformator fills a table that maps class RIDs to one shared
 * ITransformer instance each. AStoES asks GetTransformatorObject for the entry that matches the
 * object and hands the conversion to it, passing itself along. If no entry matches, it returns an
 * Error with CompleteCode -14.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v12
{
    using System.Collections.Generic;
    using Siemens.Automation.OMSPlus.Managed;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
    using Siemens.Welrator.PlcLanguages.Online;
    #pragma warning disable CS1591 // Disable annoying warnings
    #region Dummy Stubs
        /// <summary>
        /// SWEventDefinition is declared in this namespace, so the new SWEventDefinition in the
        /// constructor below is the v12 one and not the v11 one.
        /// </summary>
        internal  class ProcessEvent : Upload.Transform.ASOM_v11.ProcessEvent
        {
            public ProcessEvent()
            {
                // This runs after the v11 base constructor and overwrites the Parent that
                // constructor set.
                Parent = new SWEventDefinition();
            }
        }

        internal  class ProcessEventOB : Upload.Transform.ASOM_v11.ProcessEventOB
        {
            public ProcessEventOB()
            {
                Parent = new OB();
            }
        }

        internal  class ProfileEvent : Upload.Transform.ASOM_v11.ProfileEvent
        {
            public ProfileEvent()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class ProfileEventOB : Upload.Transform.ASOM_v11.ProfileEventOB
        {
            public ProfileEventOB()
            {
                Parent = new OB();
            }
        }

        internal  class ProgramCycle : Upload.Transform.ASOM_v11.ProgramCycle
        {
            public ProgramCycle()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class ProgramCycleOB : Upload.Transform.ASOM_v11.ProgramCycleOB
        {
            public ProgramCycleOB()
            {
                Parent = new OB();
            }
        }

        internal  class ProgrammingError : Upload.Transform.ASOM_v11.ProgrammingError
        {
            public ProgrammingError()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class ProgrammingErrorOB : Upload.Transform.ASOM_v11.ProgrammingErrorOB
        {
            public ProgrammingErrorOB()
            {
                Parent = new OB();
            }
        }

        internal  class PullPlugEvent : Upload.Transform.ASOM_v11.PullPlugEvent
        {
            public PullPlugEvent()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class PullPlugEventOB : Upload.Transform.ASOM_v11.PullPlugEventOB
        {
            public PullPlugEventOB()
            {
                Parent = new OB();
            }
        }

        /// <summary>
        /// QArea now derives from the v11 QArea, and its constructor still assigns a new
        /// ControllerArea as Parent.
        /// </summary>
        internal  class QArea : Upload.Transform.ASOM_v11.QArea
        {
            public QArea()
            {
                Parent = new ControllerArea();
            }
        }

        internal  class RackStationFailure : Upload.Transform.ASOM_v11.RackStationFailure
        {
            public RackStationFailure()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class RackStationFailureOB : Upload.Transform.ASOM_v11.RackStationFailureOB
        {
            public RackStationFailureOB()
            {
                Parent = new OB();
            }
        }

        internal  class S7Counters : Upload.Transform.ASOM_v11.S7Counters
        {
            public S7Counters()
            {
                Parent = new ControllerArea();
            }
        }

        internal  class S7Timers : Upload.Transform.ASOM_v11.S7Timers
        {
            public S7Timers()
            {
                Parent = new ControllerArea();
            }
        }

        internal  class StartupEvent : Upload.Transform.ASOM_v11.StartupEvent
        {
            public StartupEvent()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class StartupOB : Upload.Transform.ASOM_v11.StartupOB
        {
            public StartupOB()
            {
                Parent = new OB();
            }
        }

        internal  class StatusEvent : Upload.Transform.ASOM_v11.StatusEvent
        {
            public StatusEvent()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class StatusEventOB : Upload.Transform.ASOM_v11.StatusEventOB
        {
            public StatusEventOB()
            {
                Parent = new OB();
            }
        }

        /// <summary>
        /// SWEventDefinition is the v12 link that every v12 event and error class here points to,
        /// and UpdateEvent below also leads into it.
        /// </summary>
        internal  class SWEventDefinition : Upload.Transform.ASOM_v11.SWEventDefinition
        {
            public SWEventDefinition()
            {
                Parent = new EventDefinition();
            }
        }

        internal  class SWObject : Upload.Transform.ASOM_v11.SWObject
        {
            public SWObject()
            {
                // SWObject is the v12 class that TypeInstanceMapping below uses as its Parent.
                Parent = new ASObjectES();
            }
        }

        internal  class SynchronousCycleEvent : Upload.Transform.ASOM_v11.SynchronousCycleEvent
        {
            public SynchronousCycleEvent()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class SynchronousCycleOB : Upload.Transform.ASOM_v11.SynchronousCycleOB
        {
            public SynchronousCycleOB()
            {
                Parent = new OB();
            }
        }

        internal  class TechnologyEvent : Upload.Transform.ASOM_v11.TechnologyEvent
        {
            public TechnologyEvent()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class TechnologyEventOB : Upload.Transform.ASOM_v11.TechnologyEventOB
        {
            public TechnologyEventOB()
            {
                Parent = new OB();
            }
        }

        internal  class TimeDelayEvent : Upload.Transform.ASOM_v11.TimeDelayEvent
        {
            public TimeDelayEvent()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class TimeDelayOB : Upload.Transform.ASOM_v11.TimeDelayOB
        {
            public TimeDelayOB()
            {
                Parent = new OB();
            }
        }

        internal  class TimeError : Upload.Transform.ASOM_v11.TimeError
        {
            public TimeError()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class TimeErrorOB : Upload.Transform.ASOM_v11.TimeErrorOB
        {
            public TimeErrorOB()
            {
                Parent = new OB();
            }
        }

        internal  class TimeOfDayEvent : Upload.Transform.ASOM_v11.TimeOfDayEvent
        {
            public TimeOfDayEvent()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class TimeOfDayOB : Upload.Transform.ASOM_v11.TimeOfDayOB
        {
            public TimeOfDayOB()
            {
                Parent = new OB();
            }
        }

        internal  class TransformationEvent : Upload.Transform.ASOM_v11.TransformationEvent
        {
            public TransformationEvent()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class TransformationOB : Upload.Transform.ASOM_v11.TransformationOB
        {
            public TransformationOB()
            {
                Parent = new OB();
            }
        }
        #endregion

        internal  class Transformator : Upload.Transform.Transformator.PlusUploadAbstractTransformator
        {
            /// <summary>
            /// Keys are class RIDs and values are the transformer for that class. Each value is a
            /// single instance reused by every AStoES call on this Transformator, so any state a
            /// transformer keeps carries over between calls.
            /// </summary>
            private Dictionary<uint, ITransformer> m_TransformationObjects;

            /// <summary>
            /// Each constructor calls this after its base constructor. GetTransformatorObject
            /// enumerates this field's Keys, which would throw NullReferenceException while the
            /// field is still null.
            /// </summary>
            private void InitInstance()
            {
                // The collection initializer calls Add for each pair. Two equal keys, including a
                // RidService result equal to one of the literal keys, would throw
                // ArgumentException and abort construction. Each value's constructor also runs
                // here, building whatever Parent chain it sets up.
                m_TransformationObjects = new Dictionary<uint, ITransformer>
                {
                    {0xa0e, new DB()},
                    {0xa12, new FB()},
                    {0xa13, new FC()},
                    {0xa57, new ProgramCycleOB()},
                    {0xa61, new TimeOfDayOB()},
                    {0xa5f, new TimeDelayOB()},
                    {0xa50, new CyclicOB()},
                    {0xa55, new ProcessEventOB()},
                    {0xa4d, new ACCcommunicationOB()},
                    {0xa5c, new StatusEventOB()},
                    {0xa62, new UpdateEventOB()},
                    {0xa56, new ProfileEventOB()},
                    {0xa5d, new SynchronousCycleOB()},
                    {0xa5e, new TechnologyEventOB()},
                    {0xa53, new IOredundancyErrorOB()},
                    {0xa4f, new CPUredundancyErrorOB()},
                    {0xa60, new TimeErrorOB()},
                    {0xa51, new DiagnosticErrorOB()},
                    {0xa59, new PullPlugEventOB()},
                    {0xa54, new PeripheralAccessErrorOB()},
                    {0xa5a, new RackStationFailureOB()},
                    {0xa5b, new StartupOB()},
                    {0xa58, new ProgrammingErrorOB()},
                    {0xa52, new IOaccessErrorOB()},
                    {0x20f8, new LookAheadOB()},
                    {0xa32, new OB()},
                    {0xF5C, new UDT()},
                    {0x833, new TimeOfDayEvent()},
                    {0x7e8, new CyclicEvent()},
                    {0x821, new SynchronousCycleEvent()},
                    {0x7fe, new PeripheralAccessError()},
                    {0x20ce, new TransformationEvent()},
                    {0x1222, new IpoEvent()},
                    {0x20f7, new LookAheadEvent()},
                    {0xea0, new SWEventDefinition()},
                    {0xa23, new IArea()},
                    {0xa3d, new QArea()},
                    {0xa2a, new MArea()},
                    {0xa43, new S7Timers()},
                    {0xa41, new S7Counters()},
                    {(uint) RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.CONSTANTSINFO), new ConstantsGlobal()},
                    {(uint) RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.TYPEINSTANCEMAPPING), new TypeInstanceMapping()},
                    {(uint) RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.PLCCONTENTINFO), new PlcContentInfo()},
                    {0x1F68, new PlcProgramChange()},
                };
            }

            /// <summary>
            /// The two constructors differ only in whether a ClientSession is passed to the base
            /// class; both then build the same table.
            /// </summary>
            internal Transformator(Siemens.Automation.OMSPlus.Managed.ClientSession clientSession, IPlusLoadContext loadContext)
                : base(clientSession, loadContext)
            {
                InitInstance();
            }

            internal Transformator(IPlusLoadContext loadContext)
                : base(loadContext)
            {
                InitInstance();
            }

            #region Transformator members

            /// <summary>
            /// Returns the transformer's own Error when a match exists. A null object, or one whose
            /// class matches no key, gets an Error with CompleteCode -14 without calling any
            /// transformer.
            /// </summary>
            public override Siemens.Automation.OMSPlus.Managed.Error AStoES(IAsDataMapper splAsObject, IInitializationData esInitializer)
            {
                // This new Error reaches the caller only on the failure path; on success the
                // transformer's result replaces it.
                Siemens.Automation.OMSPlus.Managed.Error result = new Siemens.Automation.OMSPlus.Managed.Error();

                var transformationObject = GetTransformatorObject(splAsObject);
                if (transformationObject == null)
                {
                    result.CompleteCode = -14;
                    return result;
                }

                // Passing this gives the transformer access to this Transformator during the
                // conversion.
                result = transformationObject.AStoES(splAsObject, esInitializer, this);
                return result;
            }

            #endregion

            #region Transformation Handling

            /// <summary>
            /// Scans every key in turn and returns the first one that passes either test. For
            /// example, an object whose RID.RID is 0xa0e, where IsClass returns false for every key
            /// checked before 0xa0e, gets the DB instance. When several keys could match, the
            /// winner follows Dictionary enumeration order, which the framework does not define, so
            /// do not rely on the order of entries in InitInstance.
            /// </summary>
            private ITransformer GetTransformatorObject(IAsDataMapper splAsObject)
            {
                if (splAsObject == null)
                {
                    // A null object yields null, which AStoES reports as CompleteCode -14.
                    return null;
                }

                foreach (uint classRid in m_TransformationObjects.Keys)
                {
                    // IsClass is asked first. The exact RID comparison below is only a fallback
                    // when IsClass returns false for this key.
                    if (splAsObject.IsClass(classRid) == false)
                    {
                        if (splAsObject.RID.RID != classRid)
                        {
                            continue;
                        }
                    }
                    return m_TransformationObjects[classRid];
                }
                // Reached when no key matched by either test, including when the table is empty.
                return null;
            }

            #endregion
        }

        internal  class TypeInstanceMapping : Upload.Transform.ASOM_v11.TypeInstanceMapping
        {
            public TypeInstanceMapping()
            {
                // Derives from the v11 TypeInstanceMapping; its Parent is the v12 SWObject
                // declared above.
                Parent = new SWObject();
            }
        }

        internal  class UDT : Upload.Transform.ASOM_v11.UDT
        {
            public UDT()
            {
                // UDT is stored under key 0xF5C in the table, and its Parent is a new DataType.
                Parent = new DataType();
            }
        }

        internal  class UpdateEvent : Upload.Transform.ASOM_v11.UpdateEvent
        {
            public UpdateEvent()
            {
                // The Parent is the v12 SWEventDefinition, so an UpdateEvent reaches the root
                // through the same chain as the other v12 events.
                Parent = new SWEventDefinition();
            }
        }

        internal  class UpdateEventOB : Upload.Transform.ASOM_v11.UpdateEventOB
        {
            public UpdateEventOB()
            {
                // UpdateEventOB is the transformer stored under key 0xa62 in the table, and its
                // Parent is a new OB.
                Parent = new OB();
            }
        }
    #pragma warning restore CS1591 // Disable annoying warnings
}
