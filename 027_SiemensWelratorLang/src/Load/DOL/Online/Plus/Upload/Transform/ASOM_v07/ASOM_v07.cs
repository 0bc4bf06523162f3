/*
 * Provides the ASOM_v07 layer of object transformers. Each class derives from its ASOM_v06
 * counterpart, and its constructor replaces Parent with a new v07 object one level up, so building
 * any object eagerly builds its whole chain of parents. Every chain ends at ASObjectSimple, whose
 * Parent is null; a DB, for example, links to Block, DataInterface, SWObject, ASObjectES and then
 * ASObjectSimple. Event types hang under SWEventDefinition and OB types hang under OB.
 * LookAheadEvent is the only class that adds transformation logic: once its base transform
 * succeeds, it reads one value from the source object and writes it to the initializer.
 */
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07
{
    internal class ACCcommunicationEvent : ASOM_v06.ACCcommunicationEvent
    {
        /// <summary>
        /// C# runs the ASOM_v06 base constructor first. The v07 parent assigned here therefore
        /// overwrites any Parent the base set, and the same order holds for every constructor in
        /// this file.
        /// </summary>
        public ACCcommunicationEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class ACCcommunicationOB : ASOM_v06.ACCcommunicationOB
    {
        public ACCcommunicationOB()
        {
            Parent = new OB();
        }
    }

    internal class ApplicationEvent : ASOM_v06.ApplicationEvent
    {
        public ApplicationEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class ASObjectES : ASOM_v06.ASObjectES
    {
        public ASObjectES()
        {
            // ASObjectES sits one step below the root. Every chain here that passes through
            // SWObject comes through this object on its way to ASObjectSimple.
            Parent = new ASObjectSimple();
        }
    }

    internal class ASObjectSimple : ASOM_v06.ASObjectSimple
    {
        public ASObjectSimple()
        {
            // Null ends the chain. A walk up through Parent from any object built in this file
            // stops here, so ASObjectSimple must keep a null Parent or the walk would continue
            // past the root.
            Parent = null;
        }
    }

    internal class Block : ASOM_v06.Block
    {
        public Block()
        {
            // Block's own chain, traced: new Block() creates a DataInterface, which creates an
            // SWObject, then an ASObjectES, then an ASObjectSimple, so four parent objects are
            // allocated per Block.
            Parent = new DataInterface();
        }
    }

    internal class ConstantsGlobal : ASOM_v06.ConstantsGlobal
    {
        public ConstantsGlobal()
        {
            Parent = new SWObject();
        }
    }

    internal class ControllerArea : ASOM_v06.ControllerArea
    {
        public ControllerArea()
        {
            Parent = new DataInterface();
        }
    }

    internal class CPUredundancyError : ASOM_v06.CPUredundancyError
    {
        public CPUredundancyError()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class CPUredundancyErrorOB : ASOM_v06.CPUredundancyErrorOB
    {
        public CPUredundancyErrorOB()
        {
            Parent = new OB();
        }
    }

    internal class CyclicEvent : ASOM_v06.CyclicEvent
    {
        public CyclicEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class CyclicOB : ASOM_v06.CyclicOB
    {
        public CyclicOB()
        {
            Parent = new OB();
        }
    }

    internal class DataInterface : ASOM_v06.DataInterface
    {
        public DataInterface()
        {
            // DataInterface is the shared parent of Block, DataType and ControllerArea. A change
            // here therefore shifts the chains of blocks, data types and controller areas
            // together.
            Parent = new SWObject();
        }
    }

    internal class DataType : ASOM_v06.DataType
    {
        public DataType()
        {
            Parent = new DataInterface();
        }
    }

    internal class DB : ASOM_v06.DB
    {
        public DB()
        {
            // A DB hangs directly under Block, while FB and FC reach Block through
            // FunctionalObject. This gives DB the shortest chain of the block types.
            Parent = new Block();
        }
    }

    internal class DiagnosticError : ASOM_v06.DiagnosticError
    {
        public DiagnosticError()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class DiagnosticErrorOB : ASOM_v06.DiagnosticErrorOB
    {
        public DiagnosticErrorOB()
        {
            Parent = new OB();
        }
    }

    internal class EventDefinition : ASOM_v06.EventDefinition
    {
        public EventDefinition()
        {
            Parent = new ASObjectSimple();
        }
    }

    internal class FB : ASOM_v06.FB
    {
        public FB()
        {
            // FB has the longest block chain: FunctionalObjectWithDB, FunctionalObject, Block,
            // DataInterface, SWObject, ASObjectES and ASObjectSimple, which means seven parent
            // objects per FB.
            Parent = new FunctionalObjectWithDB();
        }
    }

    internal class FC : ASOM_v06.FC
    {
        public FC()
        {
            Parent = new FunctionalObject();
        }
    }

    internal class FunctionalObject : ASOM_v06.FunctionalObject
    {
        public FunctionalObject()
        {
            Parent = new Block();
        }
    }

    internal class FunctionalObjectWithDB : ASOM_v06.FunctionalObjectWithDB
    {
        public FunctionalObjectWithDB()
        {
            Parent = new FunctionalObject();
        }
    }

    internal class IArea : ASOM_v06.IArea
    {
        public IArea()
        {
            // The I, M and Q areas, S7Timers and S7Counters all use ControllerArea as parent, and
            // ControllerArea sits under DataInterface rather than under Block.
            Parent = new ControllerArea();
        }
    }

    internal class IOaccessError : ASOM_v06.IOaccessError
    {
        public IOaccessError()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class IOaccessErrorOB : ASOM_v06.IOaccessErrorOB
    {
        public IOaccessErrorOB()
        {
            Parent = new OB();
        }
    }

    internal class IOredundancyError : ASOM_v06.IOredundancyError
    {
        public IOredundancyError()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class IOredundancyErrorOB : ASOM_v06.IOredundancyErrorOB
    {
        public IOredundancyErrorOB()
        {
            Parent = new OB();
        }
    }

    /// <summary>
    /// Derives from the generic Transformer over SWEventDefinition rather than from an ASOM_v06
    /// class, so its TransformAStoES override sits directly on top of that generic base.
    /// </summary>
    internal class LookAheadEvent : Transformer<SWEventDefinition>
    {
        public LookAheadEvent()
        {
            Parent = new SWEventDefinition();
        }

        /// <summary>
        /// Validates both inputs, runs the base transform, then copies one ushort attribute from
        /// the source object into the initializer. It returns the base transform's error, not the
        /// read result, unless the read itself fails.
        /// </summary>
        internal override Siemens.Automation.OMSPlus.Managed.Error TransformAStoES(Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper splAsObject, Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData esInitializer, Upload.Transform.Transformator.IPlusTransformatorPrivate transformator
        )
        {
            Siemens.Automation.OMSPlus.Managed.Error error = default;
            // A null initializer is rejected with completion code -3 before the base transform
            // runs. Nothing is written anywhere in that case.
            if (esInitializer is null)
            {
                error.CompleteCode = -3;
                return error;
            }

            // A null source object also yields -3. Both checks must come before the base call and
            // before TryGetData, which would otherwise be invoked on null.
            if (splAsObject is null)
            {
                error.CompleteCode = -3;
                return error;
            }

            // The base transform runs first, and any failure it reports is passed straight back.
            // The extra attribute is only added once the inherited attributes were transferred
            // successfully.
            error = base.TransformAStoES(splAsObject, esInitializer, transformator);
            if (error.Failed)
            {
                return error;
            }

            // Reads the value as ushort and unpacks the result tuple. A failed read is converted
            // with ToOmspError and returned in place of the base error.
            var (result, maxCycleLoad) = splAsObject.TryGetData<ushort>(8441u);
            if (result.Failed)
            {
                return result.ToOmspError();
            }

            // A read that did not fail but converts to completion code 10 leaves the attribute
            // unset. The method still returns the base result, so the caller sees success.
            if (result.ToOmspError().CompleteCode != 10)
            {
                // The ushort is widened to uint before storing, so a read value of 75 is stored as
                // 75u. Widening keeps every ushort value unchanged, since the range is 0 to 65535.
                esInitializer.SetAttributeValue(typeof(Model.Blocks.ILookAheadEventData), "MaximumCycleLoad", (uint)maxCycleLoad);
            }

            // This is the error from the base transform. The read result's code is not merged into
            // it.
            return error;
        }
    }

    /// <summary>
    /// Derives from the generic Transformer over OB rather than from an ASOM_v06 class, and adds no
    /// transformation logic of its own.
    /// </summary>
    internal class LookAheadOB : Transformer<OB>
    {
        public LookAheadOB()
        {
            Parent = new OB();
        }
    }

    internal class MArea : ASOM_v06.MArea
    {
        public MArea()
        {
            Parent = new ControllerArea();
        }
    }

    internal class MaxCycleTimeError : ASOM_v06.MaxCycleTimeError
    {
        public MaxCycleTimeError()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class OB : ASOM_v06.OB
    {
        public OB()
        {
            // OB reaches Block through FunctionalObjectWithDB and FunctionalObject, and every
            // specific OB type here (CyclicOB, StartupOB and the rest) points at this OB.
            Parent = new FunctionalObjectWithDB();
        }
    }

    internal class ObjectContainerChanges : ASOM_v06.ObjectContainerChanges
    {
        public ObjectContainerChanges()
        {
            Parent = new ASObjectSimple();
        }
    }

    internal class PeripheralAccessError : ASOM_v06.PeripheralAccessError
    {
        public PeripheralAccessError()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class PeripheralAccessErrorOB : ASOM_v06.PeripheralAccessErrorOB
    {
        public PeripheralAccessErrorOB()
        {
            Parent = new OB();
        }
    }

    internal class PlcContentInfo : ASOM_v06.PlcContentInfo
    {
        public PlcContentInfo()
        {
            Parent = new SWObject();
        }
    }

    internal class PlcProgramChange : ASOM_v06.PlcProgramChange
    {
        public PlcProgramChange()
        {
            Parent = new ASObjectSimple();
        }
    }

    internal class ProcessEvent : ASOM_v06.ProcessEvent
    {
        public ProcessEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class ProcessEventOB : ASOM_v06.ProcessEventOB
    {
        public ProcessEventOB()
        {
            Parent = new OB();
        }
    }

    internal class ProfileEvent : ASOM_v06.ProfileEvent
    {
        public ProfileEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class ProfileEventOB : ASOM_v06.ProfileEventOB
    {
        public ProfileEventOB()
        {
            Parent = new OB();
        }
    }

    internal class ProgramCycle : ASOM_v06.ProgramCycle
    {
        public ProgramCycle()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class ProgramCycleOB : ASOM_v06.ProgramCycleOB
    {
        public ProgramCycleOB()
        {
            Parent = new OB();
        }
    }

    internal class ProgrammingError : ASOM_v06.ProgrammingError
    {
        public ProgrammingError()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class ProgrammingErrorOB : ASOM_v06.ProgrammingErrorOB
    {
        public ProgrammingErrorOB()
        {
            Parent = new OB();
        }
    }

    internal class PullPlugEvent : ASOM_v06.PullPlugEvent
    {
        public PullPlugEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class PullPlugEventOB : ASOM_v06.PullPlugEventOB
    {
        public PullPlugEventOB()
        {
            Parent = new OB();
        }
    }

    internal class QArea : ASOM_v06.QArea
    {
        public QArea()
        {
            Parent = new ControllerArea();
        }
    }

    internal class RackStationFailure : ASOM_v06.RackStationFailure
    {
        public RackStationFailure()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class RackStationFailureOB : ASOM_v06.RackStationFailureOB
    {
        public RackStationFailureOB()
        {
            Parent = new OB();
        }
    }

    internal class S7Counters : ASOM_v06.S7Counters
    {
        public S7Counters()
        {
            Parent = new ControllerArea();
        }
    }

    internal class S7Timers : ASOM_v06.S7Timers
    {
        public S7Timers()
        {
            Parent = new ControllerArea();
        }
    }

    internal class StartupEvent : ASOM_v06.StartupEvent
    {
        public StartupEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class StartupOB : ASOM_v06.StartupOB
    {
        public StartupOB()
        {
            Parent = new OB();
        }
    }

    internal class StatusEvent : ASOM_v06.StatusEvent
    {
        public StatusEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class StatusEventOB : ASOM_v06.StatusEventOB
    {
        public StatusEventOB()
        {
            Parent = new OB();
        }
    }

    internal class SWEventDefinition : ASOM_v06.SWEventDefinition
    {
        public SWEventDefinition()
        {
            // Event chains are short: SWEventDefinition goes to EventDefinition and then straight
            // to ASObjectSimple, skipping SWObject and ASObjectES.
            Parent = new EventDefinition();
        }
    }

    internal class SWObject : ASOM_v06.SWObject
    {
        public SWObject()
        {
            // SWObject is the parent of DataInterface, ConstantsGlobal and PlcContentInfo, and it
            // links them all to ASObjectES.
            Parent = new ASObjectES();
        }
    }

    internal class SynchronousCycleEvent : ASOM_v06.SynchronousCycleEvent
    {
        public SynchronousCycleEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class SynchronousCycleOB : ASOM_v06.SynchronousCycleOB
    {
        public SynchronousCycleOB()
        {
            Parent = new OB();
        }
    }

    internal class TechnologyEvent : ASOM_v06.TechnologyEvent
    {
        public TechnologyEvent()
        {
            Parent = new SWEventDefinition();
        }
    }

    internal class TechnologyEventOB : ASOM_v06.TechnologyEventOB
    {
        public TechnologyEventOB()
        {
            Parent = new OB();
        }
    }

    internal class TimeDelayEvent : ASOM_v06.TimeDelayEvent
    {
        public TimeDelayEvent()
        {
            // Like the other event types in this file, it points at SWEventDefinition and so ends
            // three steps from the root.
            Parent = new SWEventDefinition();
        }
    }
}
