/*
 * Defines the ASOM_v06 layer of upload transformers: each class derives from its ASOM_v05
 * counterpart and, in its constructor, sets Parent to a new instance of the ASOM_v06 class one
 * level up. C# runs the base constructor first, so this Parent assignment replaces whatever the
 * v05 constructor stored. Constructing any class therefore builds a whole chain of new objects.
 * For example, OB builds FunctionalObjectWithDB, FunctionalObject, Block, DataInterface, SWObject,
 * ASObjectES and ASObjectSimple, whose null Parent ends the chain. Event classes chain through
 * SWEventDefinition and EventDefinition to ASObjectSimple, and the memory areas chain through
 * ControllerArea to DataInterface. DB and TransformationEvent add their own TransformAStoES steps,
 * which read values from the AS object and write attributes on the ES initializer once the base
 * call succeeds.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v06 {
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;

    class ACCcommunicationEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.ACCcommunicationEvent {
        public ACCcommunicationEvent() {
            Parent = new SWEventDefinition();
        }
    }
    /// <summary>
    /// Organization-block classes like this one take OB as parent, so each instance also builds the
    /// whole chain under OB.
    /// </summary>
    class ACCcommunicationOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.ACCcommunicationOB {
        public ACCcommunicationOB() {
            Parent = new OB();
        }
    }
    class ApplicationEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.ApplicationEvent {
        public ApplicationEvent() {
            Parent = new SWEventDefinition();
        }
    }
    class ASObjectES : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.ASObjectES {
        public ASObjectES() {
            Parent = new ASObjectSimple();
        }
    }
    /// <summary>
    /// ASObjectSimple is the root of every chain in this namespace.
    /// </summary>
    class ASObjectSimple : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.ASObjectSimple {
        public ASObjectSimple() {
            // The null Parent stops the constructors from creating parents without end. A parent
            // that led back to any class in the chain would make construction recurse until the
            // stack overflows.
            Parent = null;
        }
    }
    /// <summary>
    /// Block sits under DB and FunctionalObject and adds DataInterface, SWObject, ASObjectES and
    /// ASObjectSimple beneath them.
    /// </summary>
    class Block : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.Block {
        public Block() {
            Parent = new DataInterface();
        }
    }
    /// <summary>
    /// ConstantsGlobal skips DataInterface and attaches straight to SWObject.
    /// </summary>
    class ConstantsGlobal : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.ConstantsGlobal {
        public ConstantsGlobal() {
            Parent = new SWObject();
        }
    }
    /// <summary>
    /// The I, Q and M areas, S7Counters and S7Timers all take ControllerArea as parent, which
    /// places them under DataInterface alongside Block and DataType.
    /// </summary>
    class ControllerArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.ControllerArea {
        public ControllerArea() {
            Parent = new DataInterface();
        }
    }
    class CPUredundancyError : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.CPUredundancyError {
        public CPUredundancyError() {
            Parent = new SWEventDefinition();
        }
    }
    class CPUredundancyErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.CPUredundancyErrorOB {
        public CPUredundancyErrorOB() {
            Parent = new OB();
        }
    }
    class CyclicEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.CyclicEvent {
        public CyclicEvent() {
            Parent = new SWEventDefinition();
        }
    }
    class CyclicOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.CyclicOB {
        public CyclicOB() {
            Parent = new OB();
        }
    }
    /// <summary>
    /// DataInterface is the common level for Block, ControllerArea and DataType, and it continues
    /// the chain through SWObject.
    /// </summary>
    class DataInterface : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.DataInterface {
        public DataInterface() {
            Parent = new SWObject();
        }
    }
    /// <summary>
    /// DataType stands at the same level as Block, directly under DataInterface.
    /// </summary>
    class DataType : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.DataType {
        public DataType() {
            Parent = new DataInterface();
        }
    }

    /// <summary>
    /// Data-block transformer that keeps the v05 behavior and then turns two flags, read from the
    /// AS object, into the DIS_OPC_UA and DIS_HTTP block attributes.
    /// </summary>
    class DB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.DB {
        /// <summary>
        /// These are bit positions tested in the Bitset16 read under 8406: position 1 feeds the OPC
        /// UA attribute and position 2 feeds the HTTP attribute.
        /// </summary>
        const byte DBABLK_OPC_UA = 1;
        const byte DBABLK_HTTP = 2;

        public DB() {
            Parent = new Block();
        }

        /// <summary>
        /// Validates the inputs, runs the inherited transformation, reads the flag set and writes
        /// both attributes as negations. Each failure returns at once, so attributes are written
        /// only after the base call and the flag read have both succeeded.
        /// </summary>
        internal override Siemens.Automation.OMSPlus.Managed.Error TransformAStoES(Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper splAsObject, Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData esInitializer, Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator.IPlusTransformatorPrivate transformator) {
            Siemens.Automation.OMSPlus.Managed.Error error = new Siemens.Automation.OMSPlus.Managed.Error();

            // The inputs are checked in this order, so when several are null the transformator
            // check decides the result (-105). A missing data object or initializer yields -3.
            if (null == transformator) {
                error.CompleteCode = -105L;
                return error;
            }
            if (null == splAsObject) {
                error.CompleteCode = -3L;
                return error;
            }
            if (null == esInitializer) {
                error.CompleteCode = -3L;
                return error;
            }

            // The inherited transformation runs first. Its Error becomes the return value on
            // success, and a failure here stops the method before any flag is read.
            error = base.TransformAStoES(splAsObject, esInitializer, transformator);
            if (error.Failed) {
                return error;
            }

            // TryGetData yields a pair of read result and value, and the value is used only after
            // the result has been checked.
            var flagsValue = splAsObject.TryGetData<Siemens.Automation.OMSPlus.Managed.Bitset16>(8406u);
            var result = flagsValue.Item1;
            var storedBitset = flagsValue.Item2;
            if (result.Failed) {
                // The failed read is converted to an OMS error and returned in place of the base
                // result, so no attribute is written.
                return result.ToOmspError();
            }

            // Both flags start false so that each holds a defined value before GetFlagAt receives
            // it by reference.
            bool opcUaAccess = false;
            bool httpAccess = false;

            storedBitset.GetFlagAt(DBABLK_OPC_UA, ref opcUaAccess);
            storedBitset.GetFlagAt(DBABLK_HTTP, ref httpAccess);

            // The attributes store the inverse of the flags. For example, with bit 1 set and bit 2
            // clear, DIS_OPC_UA becomes false and DIS_HTTP becomes true.
            esInitializer.SetAttributeValue(typeof(Siemens.Welrator.Lang.Model.Blocks.IExpandoInformationData), Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute.DIS_OPC_UA.ToString(), !opcUaAccess);
            esInitializer.SetAttributeValue(typeof(Siemens.Welrator.Lang.Model.Blocks.IExpandoInformationData), Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute.DIS_HTTP.ToString(), !httpAccess);
            // On this path the Error returned is the one from the base call.
            return error;
        }
    }

    class DiagnosticError : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.DiagnosticError {
        public DiagnosticError() {
            Parent = new SWEventDefinition();
        }
    }

    class DiagnosticErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.DiagnosticErrorOB {
        public DiagnosticErrorOB() {
            Parent = new OB();
        }
    }

    class EventDefinition : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.EventDefinition {
        public EventDefinition() {
            Parent = new ASObjectSimple();
        }
    }

    /// <summary>
    /// FB shares FunctionalObjectWithDB as parent with OB, while FC uses FunctionalObject and so
    /// has one level fewer.
    /// </summary>
    class FB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.FB {
        public FB() {
            Parent = new FunctionalObjectWithDB();
        }
    }
    class FC : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.FC {
        public FC() {
            Parent = new FunctionalObject();
        }
    }
    class FunctionalObject : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.FunctionalObject {
        public FunctionalObject() {
            Parent = new Block();
        }
    }
    class FunctionalObjectWithDB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.FunctionalObjectWithDB {
        public FunctionalObjectWithDB() {
            Parent = new FunctionalObject();
        }
    }

    /// <summary>
    /// IArea, MArea and QArea differ here only in their v05 base. Their parent chain is the same:
    /// ControllerArea, DataInterface, SWObject, ASObjectES, ASObjectSimple.
    /// </summary>
    class IArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.IArea {
        public IArea() {
            Parent = new ControllerArea();
        }
    }

    class IOaccessError : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.IOaccessError {
        public IOaccessError() {
            Parent = new SWEventDefinition();
        }
    }

    class IOaccessErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.IOaccessErrorOB {
        public IOaccessErrorOB() {
            Parent = new OB();
        }
    }
    class IOredundancyError : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.IOredundancyError {
        public IOredundancyError() {
            Parent = new SWEventDefinition();
        }
    }
    class IOredundancyErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.IOredundancyErrorOB {
        public IOredundancyErrorOB() {
            Parent = new OB();
        }
    }

    class MArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.MArea {
        public MArea() {
            Parent = new ControllerArea();
        }
    }
    class MaxCycleTimeError : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.MaxCycleTimeError {
        public MaxCycleTimeError() {
            Parent = new SWEventDefinition();
        }
    }

    /// <summary>
    /// Serves as parent for every organization-block class in this namespace. Its chain runs
    /// through FunctionalObjectWithDB, as FB's does.
    /// </summary>
    class OB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.OB {
        public OB() {
            Parent = new FunctionalObjectWithDB();
        }
    }
    /// <summary>
    /// ObjectContainerChanges and PlcProgramChange attach directly to the root ASObjectSimple, so
    /// each builds only one parent object.
    /// </summary>
    class ObjectContainerChanges : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.ObjectContainerChanges {
        public ObjectContainerChanges() {
            Parent = new ASObjectSimple();
        }
    }

    class PeripheralAccessError : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.PeripheralAccessError {
        public PeripheralAccessError() {
            Parent = new SWEventDefinition();
        }
    }
    class PeripheralAccessErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.PeripheralAccessErrorOB {
        public PeripheralAccessErrorOB() {
            Parent = new OB();
        }
    }
    /// <summary>
    /// PlcContentInfo attaches to SWObject, like ConstantsGlobal, without passing through
    /// DataInterface.
    /// </summary>
    class PlcContentInfo : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.PlcContentInfo {
        public PlcContentInfo() {
            Parent = new SWObject();
        }
    }
    class PlcProgramChange : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.PlcProgramChange {
        public PlcProgramChange() {
            Parent = new ASObjectSimple();
        }
    }
    class ProcessEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.ProcessEvent {
        public ProcessEvent() {
            Parent = new SWEventDefinition();
        }
    }
    class ProcessEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.ProcessEventOB {
        public ProcessEventOB() {
            Parent = new OB();
        }
    }
    class ProfileEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.ProfileEvent {
        public ProfileEvent() {
            Parent = new SWEventDefinition();
        }
    }
    class ProfileEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.ProfileEventOB {
        public ProfileEventOB() {
            Parent = new OB();
        }
    }
    class ProgramCycle : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.ProgramCycle {
        public ProgramCycle() {
            Parent = new SWEventDefinition();
        }
    }
    class ProgramCycleOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.ProgramCycleOB {
        public ProgramCycleOB() {
            Parent = new OB();
        }
    }
    class ProgrammingError : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.ProgrammingError {
        public ProgrammingError() {
            Parent = new SWEventDefinition();
        }
    }

    class ProgrammingErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.ProgrammingErrorOB {
        public ProgrammingErrorOB() {
            Parent = new OB();
        }
    }

    class PullPlugEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.PullPlugEvent {
        public PullPlugEvent() {
            Parent = new SWEventDefinition();
        }
    }

    class PullPlugEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.PullPlugEventOB {
        public PullPlugEventOB() {
            Parent = new OB();
        }
    }

    class QArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.QArea {
        public QArea() {
            Parent = new ControllerArea();
        }
    }

    class RackStationFailure : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.RackStationFailure {
        public RackStationFailure() {
            Parent = new SWEventDefinition();
        }
    }

    class RackStationFailureOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.RackStationFailureOB {
        public RackStationFailureOB() {
            Parent = new OB();
        }
    }

    /// <summary>
    /// The counter and timer areas use the same ControllerArea parent as the I, Q and M areas.
    /// </summary>
    class S7Counters : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.S7Counters {
        public S7Counters() {
            Parent = new ControllerArea();
        }
    }

    class S7Timers : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.S7Timers {
        public S7Timers() {
            Parent = new ControllerArea();
        }
    }

    class StartupEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.StartupEvent {
        public StartupEvent() {
            Parent = new SWEventDefinition();
        }
    }

    class StartupOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.StartupOB {
        public StartupOB() {
            Parent = new OB();
        }
    }

    class StatusEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.StatusEvent {
        public StatusEvent() {
            Parent = new SWEventDefinition();
        }
    }

    class StatusEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.StatusEventOB {
        public StatusEventOB() {
            Parent = new OB();
        }
    }
    /// <summary>
    /// SWEventDefinition is the shared parent of all event classes. Constructing an event such as
    /// CyclicEvent therefore creates three new objects: SWEventDefinition, EventDefinition and
    /// ASObjectSimple.
    /// </summary>
    class SWEventDefinition : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.SWEventDefinition {
        public SWEventDefinition() {
            Parent = new EventDefinition();
        }
    }
    /// <summary>
    /// SWObject links the data-interface branch and the standalone objects to ASObjectES and from
    /// there to the root.
    /// </summary>
    class SWObject : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.SWObject {
        public SWObject() {
            Parent = new ASObjectES();
        }
    }
    class SynchronousCycleEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.SynchronousCycleEvent {
        public SynchronousCycleEvent() {
            Parent = new SWEventDefinition();
        }
    }
    class SynchronousCycleOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.SynchronousCycleOB {
        public SynchronousCycleOB() {
            Parent = new OB();
        }
    }

    class TechnologyEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.TechnologyEvent {
        public TechnologyEvent() {
            Parent = new SWEventDefinition();
        }
    }

    class TechnologyEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.TechnologyEventOB {
        public TechnologyEventOB() {
            Parent = new OB();
        }
    }

    class TimeDelayEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.TimeDelayEvent {
        public TimeDelayEvent() {
            Parent = new SWEventDefinition();
        }
    }

    class TimeDelayOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.TimeDelayOB {
        public TimeDelayOB() {
            Parent = new OB();
        }
    }

    class TimeError : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.TimeError {
        public TimeError() {
            Parent = new SWEventDefinition();
        }
    }

    class TimeErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.TimeErrorOB {
        public TimeErrorOB() {
            Parent = new OB();
        }
    }

    class TimeOfDayEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.TimeOfDayEvent {
        public TimeOfDayEvent() {
            Parent = new SWEventDefinition();
        }
    }

    class TimeOfDayOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.TimeOfDayOB {
        public TimeOfDayOB() {
            Parent = new OB();
        }
    }

    /// <summary>
    /// Unlike its neighbours, this event derives from the generic
    /// Transformer&lt;SWEventDefinition&gt; instead of an ASOM_v05 class. On top of the base
    /// transformation, it stores the number read under 8400 as TrafoDBNumber.
    /// </summary>
    class TransformationEvent : Transformer<SWEventDefinition> {
        public TransformationEvent() {
            Parent = new SWEventDefinition();
        }

        internal override Siemens.Automation.OMSPlus.Managed.Error TransformAStoES(Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper splAsObject, Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData esInitializer, Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator.IPlusTransformatorPrivate transformator) {
            Siemens.Automation.OMSPlus.Managed.Error error = new Siemens.Automation.OMSPlus.Managed.Error();
            // Only the initializer and the data object are checked, and either one missing returns
            // -3. The transformator is handed to the base call as given.
            if (null == esInitializer) {
                error.CompleteCode = -3L;
                return error;
            }
            if (null == splAsObject) {
                error.CompleteCode = -3L;
                return error;
            }

            // The base transformation runs before the number is read, and its failure is returned
            // unchanged.
            error = base.TransformAStoES(splAsObject, esInitializer, transformator);
            if (error.Failed) {
                return error;
            }

            // The value is read as an unsigned 16-bit number, so it ranges from 0 to 65535.
            var dbNumberData = splAsObject.TryGetData<ushort>(8400u);
            var result = dbNumberData.Item1;
            ushort trafoDBNumber = dbNumberData.Item2;
            if (result.Failed) {
                return result.ToOmspError();
            }

            // The attribute is set only when the read reports a code other than 10. With code 10
            // the read has passed the failure check, but nothing is written and the base result is
            // still returned.
            if (result.ToOmspError().CompleteCode != 10L)
                esInitializer.SetAttributeValue(typeof(Siemens.Welrator.Lang.Model.Blocks.ITransformationEventData), "TrafoDBNumber", trafoDBNumber);

            return error;
        }
    }

    /// <summary>
    /// Derives from the generic Transformer&lt;OB&gt; instead of an ASOM_v05 class.
    /// </summary>
    class TransformationOB : Transformer<OB> {
        public TransformationOB() {
            Parent = new OB();
        }

        /// <summary>
        /// Returns -3 when the initializer or the data object is null, and otherwise the newly
        /// constructed Error. It reads nothing from the AS object and does not call
        /// base.TransformAStoES.
        /// </summary>
        internal override Siemens.Automation.OMSPlus.Managed.Error TransformAStoES(Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper splAsObject, Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData esInitializer, Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator.IPlusTransformatorPrivate transformator) {
            Siemens.Automation.OMSPlus.Managed.Error error = new Siemens.Automation.OMSPlus.Managed.Error();
            if (null == esInitializer) {
                error.CompleteCode = -3L;
                return error;
            }
            if (null == splAsObject) {
                error.CompleteCode = -3L;
                return error;
            }
            return error;
        }
    }
}
