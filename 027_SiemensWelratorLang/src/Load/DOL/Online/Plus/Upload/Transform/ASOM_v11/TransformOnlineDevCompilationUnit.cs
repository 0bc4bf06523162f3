/*
 * Builds the v11 layer of upload transformation classes. Each class derives from its namesake in
 * the v10 namespace, and its parameterless constructor replaces the inherited Parent with a newly
 * built v11 instance of a more general class. Following Parent from any class leads through a
 * fixed series of classes to ASObjectSimple, which sets Parent to null and so ends every series.
 * Constructing any class therefore builds its whole chain of ancestors at once, and every link is
 * a new object that no other instance shares. Each constructor body runs after its v10 base
 * constructor, so whatever Parent the v10 class chose is overwritten with a v11 one.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v11
{
    using Siemens.Automation.OMSPlus.Managed;
    using Siemens.Automation.Types;
    using Siemens.Welrator.Lang.FoundationTypes.GenericTypes;
    using Siemens.Welrator.PlcLanguages.Online;
    #pragma warning disable CS1591 // Disable annoying warnings
    #region Dummy Stubs
        /// <summary>
        /// Like every other class here whose Parent is a new SWEventDefinition, one instance builds
        /// four objects: itself, SWEventDefinition, EventDefinition and ASObjectSimple.
        /// </summary>
        internal  class ACCcommunicationEvent : Upload.Transform.ASOM_v10.ACCcommunicationEvent
        {
            public ACCcommunicationEvent()
            {
                // C# runs the v10 base constructor before this body, so this assignment replaces
                // whatever Parent that constructor set.
                Parent = new SWEventDefinition();
            }
        }

        /// <summary>
        /// Like every class here whose Parent is a new OB, this gets the longest chain in the
        /// namespace: OB, FunctionalObjectWithDB, FunctionalObject, Block, DataInterface, SWObject,
        /// ASObjectES and ASObjectSimple, nine objects counting this one.
        /// </summary>
        internal  class ACCcommunicationOB : Upload.Transform.ASOM_v10.ACCcommunicationOB
        {
            public ACCcommunicationOB()
            {
                Parent = new OB();
            }
        }

        internal  class ApplicationEvent : Upload.Transform.ASOM_v10.ApplicationEvent
        {
            public ApplicationEvent()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class ASObjectES : Upload.Transform.ASOM_v10.ASObjectES
        {
            public ASObjectES()
            {
                // One step above the root, so an ASObjectES and its chain come to exactly two
                // objects.
                Parent = new ASObjectSimple();
            }
        }

        internal  class ASObjectSimple : Upload.Transform.ASOM_v10.ASObjectSimple
        {
            public ASObjectSimple()
            {
                // This null is what ends the recursive construction of every chain in this
                // namespace. If it were set to any class whose chain leads back here, construction
                // would recurse until the stack overflows.
                Parent = null;
            }
        }

        internal  class Block : Upload.Transform.ASOM_v10.Block
        {
            public Block()
            {
                // Block, DB, FunctionalObject and, through FunctionalObject, FB, FC and every OB
                // class all reach the root through this link to DataInterface.
                Parent = new DataInterface();
            }
        }

        internal  class ConstantsGlobal : Upload.Transform.ASOM_v10.ConstantsGlobal
        {
            public ConstantsGlobal()
            {
                // ConstantsGlobal hangs directly under SWObject, giving a chain of four objects:
                // itself, SWObject, ASObjectES and ASObjectSimple.
                Parent = new SWObject();
            }
        }

        internal  class ControllerArea : Upload.Transform.ASOM_v10.ControllerArea
        {
            public ControllerArea()
            {
                // IArea, MArea, QArea, S7Counters and S7Timers sit under ControllerArea. IArea,
                // for example, builds IArea, ControllerArea, DataInterface, SWObject, ASObjectES
                // and ASObjectSimple, six objects in all.
                Parent = new DataInterface();
            }
        }

        internal  class CPUredundancyError : Upload.Transform.ASOM_v10.CPUredundancyError
        {
            public CPUredundancyError()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class CPUredundancyErrorOB : Upload.Transform.ASOM_v10.CPUredundancyErrorOB
        {
            public CPUredundancyErrorOB()
            {
                Parent = new OB();
            }
        }

        internal  class CyclicEvent : Upload.Transform.ASOM_v10.CyclicEvent
        {
            public CyclicEvent()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class CyclicOB : Upload.Transform.ASOM_v10.CyclicOB
        {
            public CyclicOB()
            {
                Parent = new OB();
            }
        }

        internal  class DataInterface : Upload.Transform.ASOM_v10.DataInterface
        {
            public DataInterface()
            {
                // Block, DataType and ControllerArea all hang under DataInterface, and each of
                // them gets its own new DataInterface rather than a shared one.
                Parent = new SWObject();
            }
        }

        internal  class DataType : Upload.Transform.ASOM_v10.DataType
        {
            public DataType()
            {
                // DataType also leads into DataInterface, so a DataType instance builds five
                // objects: DataType, DataInterface, SWObject, ASObjectES and ASObjectSimple.
                Parent = new DataInterface();
            }
        }

        internal  class DB : Upload.Transform.ASOM_v10.DB
        {
            public DB()
            {
                // DB goes straight to Block without FunctionalObject: DB, Block, DataInterface,
                // SWObject, ASObjectES and ASObjectSimple, six objects.
                Parent = new Block();
            }
        }

        internal  class DiagnosticError : Upload.Transform.ASOM_v10.DiagnosticError
        {
            public DiagnosticError()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class DiagnosticErrorOB : Upload.Transform.ASOM_v10.DiagnosticErrorOB
        {
            public DiagnosticErrorOB()
            {
                Parent = new OB();
            }
        }

        internal  class EventDefinition : Upload.Transform.ASOM_v10.EventDefinition
        {
            public EventDefinition()
            {
                // EventDefinition links straight to ASObjectSimple, so no event chain passes
                // through SWObject or ASObjectES.
                Parent = new ASObjectSimple();
            }
        }

        internal  class FB : Upload.Transform.ASOM_v10.FB
        {
            public FB()
            {
                // FB goes through FunctionalObjectWithDB, giving eight objects: FB,
                // FunctionalObjectWithDB, FunctionalObject, Block, DataInterface, SWObject,
                // ASObjectES and ASObjectSimple.
                Parent = new FunctionalObjectWithDB();
            }
        }

        internal  class FC : Upload.Transform.ASOM_v10.FC
        {
            public FC()
            {
                // FC skips FunctionalObjectWithDB and links to FunctionalObject, so its chain is
                // one object shorter than FB's: seven objects.
                Parent = new FunctionalObject();
            }
        }

        internal  class FunctionalObject : Upload.Transform.ASOM_v10.FunctionalObject
        {
            public FunctionalObject()
            {
                // FunctionalObject is the point where the FB, FC and OB paths join before they
                // continue through Block.
                Parent = new Block();
            }
        }

        internal  class FunctionalObjectWithDB : Upload.Transform.ASOM_v10.FunctionalObjectWithDB
        {
            public FunctionalObjectWithDB()
            {
                // FunctionalObjectWithDB is reached from both FB and OB. Above this point those
                // two paths are identical.
                Parent = new FunctionalObject();
            }
        }

        internal  class IArea : Upload.Transform.ASOM_v10.IArea
        {
            public IArea()
            {
                // IArea, like MArea and QArea below, differs from the other area classes only in
                // its v10 base class; all of them get a new ControllerArea.
                Parent = new ControllerArea();
            }
        }

        internal  class IOaccessError : Upload.Transform.ASOM_v10.IOaccessError
        {
            public IOaccessError()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class IOaccessErrorOB : Upload.Transform.ASOM_v10.IOaccessErrorOB
        {
            public IOaccessErrorOB()
            {
                Parent = new OB();
            }
        }

        internal  class IOredundancyError : Upload.Transform.ASOM_v10.IOredundancyError
        {
            public IOredundancyError()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class IOredundancyErrorOB : Upload.Transform.ASOM_v10.IOredundancyErrorOB
        {
            public IOredundancyErrorOB()
            {
                Parent = new OB();
            }
        }

        internal  class IpoEvent : Upload.Transform.ASOM_v10.IpoEvent
        {
            public IpoEvent()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class LookAheadEvent : Upload.Transform.ASOM_v10.LookAheadEvent
        {
            public LookAheadEvent()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class LookAheadOB : Upload.Transform.ASOM_v10.LookAheadOB
        {
            public LookAheadOB()
            {
                Parent = new OB();
            }
        }

        internal  class MArea : Upload.Transform.ASOM_v10.MArea
        {
            public MArea()
            {
                Parent = new ControllerArea();
            }
        }

        internal  class MaxCycleTimeError : Upload.Transform.ASOM_v10.MaxCycleTimeError
        {
            public MaxCycleTimeError()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class OB : Upload.Transform.ASOM_v10.OB
        {
            public OB()
            {
                // OB takes the same path as FB from FunctionalObjectWithDB upward, so each
                // specific OB class adds exactly one object on top of the eight that OB builds.
                Parent = new FunctionalObjectWithDB();
            }
        }

        internal  class ObjectContainerChanges : Upload.Transform.ASOM_v10.ObjectContainerChanges
        {
            public ObjectContainerChanges()
            {
                // ObjectContainerChanges hangs directly under the root, so an instance and its
                // chain come to only two objects.
                Parent = new ASObjectSimple();
            }
        }

        internal  class PeripheralAccessError : Upload.Transform.ASOM_v10.PeripheralAccessError
        {
            public PeripheralAccessError()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class PeripheralAccessErrorOB : Upload.Transform.ASOM_v10.PeripheralAccessErrorOB
        {
            public PeripheralAccessErrorOB()
            {
                Parent = new OB();
            }
        }

        internal  class PlcContentInfo : Upload.Transform.ASOM_v10.PlcContentInfo
        {
            public PlcContentInfo()
            {
                // PlcContentInfo sits directly under SWObject, as ConstantsGlobal does: four
                // objects per instance.
                Parent = new SWObject();
            }
        }

        internal  class PlcProgramChange : Upload.Transform.ASOM_v10.PlcProgramChange
        {
            public PlcProgramChange()
            {
                // PlcProgramChange, like ObjectContainerChanges, links straight to ASObjectSimple.
                Parent = new ASObjectSimple();
            }
        }

        internal  class ProcessEvent : Upload.Transform.ASOM_v10.ProcessEvent
        {
            public ProcessEvent()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class ProcessEventOB : Upload.Transform.ASOM_v10.ProcessEventOB
        {
            public ProcessEventOB()
            {
                Parent = new OB();
            }
        }

        internal  class ProfileEvent : Upload.Transform.ASOM_v10.ProfileEvent
        {
            public ProfileEvent()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class ProfileEventOB : Upload.Transform.ASOM_v10.ProfileEventOB
        {
            public ProfileEventOB()
            {
                Parent = new OB();
            }
        }

        internal  class ProgramCycle : Upload.Transform.ASOM_v10.ProgramCycle
        {
            public ProgramCycle()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class ProgramCycleOB : Upload.Transform.ASOM_v10.ProgramCycleOB
        {
            public ProgramCycleOB()
            {
                Parent = new OB();
            }
        }

        internal  class ProgrammingError : Upload.Transform.ASOM_v10.ProgrammingError
        {
            public ProgrammingError()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class ProgrammingErrorOB : Upload.Transform.ASOM_v10.ProgrammingErrorOB
        {
            public ProgrammingErrorOB()
            {
                Parent = new OB();
            }
        }

        internal  class PullPlugEvent : Upload.Transform.ASOM_v10.PullPlugEvent
        {
            public PullPlugEvent()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class PullPlugEventOB : Upload.Transform.ASOM_v10.PullPlugEventOB
        {
            public PullPlugEventOB()
            {
                Parent = new OB();
            }
        }

        internal  class QArea : Upload.Transform.ASOM_v10.QArea
        {
            public QArea()
            {
                Parent = new ControllerArea();
            }
        }

        internal  class RackStationFailure : Upload.Transform.ASOM_v10.RackStationFailure
        {
            public RackStationFailure()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class RackStationFailureOB : Upload.Transform.ASOM_v10.RackStationFailureOB
        {
            public RackStationFailureOB()
            {
                Parent = new OB();
            }
        }

        internal  class S7Counters : Upload.Transform.ASOM_v10.S7Counters
        {
            public S7Counters()
            {
                Parent = new ControllerArea();
            }
        }

        internal  class S7Timers : Upload.Transform.ASOM_v10.S7Timers
        {
            public S7Timers()
            {
                Parent = new ControllerArea();
            }
        }

        internal  class StartupEvent : Upload.Transform.ASOM_v10.StartupEvent
        {
            public StartupEvent()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class StartupOB : Upload.Transform.ASOM_v10.StartupOB
        {
            public StartupOB()
            {
                Parent = new OB();
            }
        }

        internal  class StatusEvent : Upload.Transform.ASOM_v10.StatusEvent
        {
            public StatusEvent()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class StatusEventOB : Upload.Transform.ASOM_v10.StatusEventOB
        {
            public StatusEventOB()
            {
                Parent = new OB();
            }
        }

        internal  class SWEventDefinition : Upload.Transform.ASOM_v10.SWEventDefinition
        {
            public SWEventDefinition()
            {
                // Every event and error class that takes a new SWEventDefinition reaches the root
                // through this link: SWEventDefinition, then EventDefinition, then ASObjectSimple.
                Parent = new EventDefinition();
            }
        }

        internal  class SWObject : Upload.Transform.ASOM_v10.SWObject
        {
            public SWObject()
            {
                // SWObject is reached from DataInterface, ConstantsGlobal and PlcContentInfo.
                // ASObjectES stands between it and the root.
                Parent = new ASObjectES();
            }
        }

        internal  class SynchronousCycleEvent : Upload.Transform.ASOM_v10.SynchronousCycleEvent
        {
            public SynchronousCycleEvent()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class SynchronousCycleOB : Upload.Transform.ASOM_v10.SynchronousCycleOB
        {
            public SynchronousCycleOB()
            {
                Parent = new OB();
            }
        }

        internal  class TechnologyEvent : Upload.Transform.ASOM_v10.TechnologyEvent
        {
            public TechnologyEvent()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class TechnologyEventOB : Upload.Transform.ASOM_v10.TechnologyEventOB
        {
            public TechnologyEventOB()
            {
                Parent = new OB();
            }
        }

        internal  class TimeDelayEvent : Upload.Transform.ASOM_v10.TimeDelayEvent
        {
            public TimeDelayEvent()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class TimeDelayOB : Upload.Transform.ASOM_v10.TimeDelayOB
        {
            public TimeDelayOB()
            {
                Parent = new OB();
            }
        }

        internal  class TimeError : Upload.Transform.ASOM_v10.TimeError
        {
            public TimeError()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class TimeErrorOB : Upload.Transform.ASOM_v10.TimeErrorOB
        {
            public TimeErrorOB()
            {
                Parent = new OB();
            }
        }

        internal  class TimeOfDayEvent : Upload.Transform.ASOM_v10.TimeOfDayEvent
        {
            public TimeOfDayEvent()
            {
                Parent = new SWEventDefinition();
            }
        }

        internal  class TimeOfDayOB : Upload.Transform.ASOM_v10.TimeOfDayOB
        {
            public TimeOfDayOB()
            {
                Parent = new OB();
            }
        }

        internal  class TransformationEvent : Upload.Transform.ASOM_v10.TransformationEvent
        {
            public TransformationEvent()
            {
                Parent = new SWEventDefinition();
            }
        }

        /// <summary>
        /// The last OB class in this namespace. Like the others, it builds nine objects each time
        /// it is constructed.
        /// </summary>
        internal  class TransformationOB : Upload.Transform.ASOM_v10.TransformationOB
        {
            public TransformationOB()
            {
                Parent = new OB();
            }
        }
        #endregion
    #pragma warning restore CS1591 // Disable annoying warnings
}
