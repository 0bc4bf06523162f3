/*
 * Records each attribute set on an AS object in one dictionary keyed by attribute name. Every
 * setter funnels through Write, which overwrites any earlier value under that name and returns
 * success each time. Subclasses set AsObject from their data mapper in their constructors, and
 * GetRid reads the RID from it, so AsObject must be set before GetRid is called. Values exposes
 * what was written for later reading.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;

namespace Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp
{
    /// <summary>
    /// The asobject simple writer, as its users build and read it: it keeps the values written, by attribute.
    /// </summary>
    public class ASObjectSimpleWriter : DACPrivate.ASOM_v01.IASObjectSimpleWriter
    {
        /// <summary>
        /// Holds the last value written for each attribute name; values are boxed, so readers must
        /// cast back to the exact type the setter took.
        /// </summary>
        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        /// <summary>The values written, by the name of the attribute.</summary>
        public IReadOnlyDictionary<string, object> Values => m_Values;

        /// <summary>The AS object written (the writers of each class set it from their data mapper).</summary>
        public Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper AsObject { get; protected set; }

        /// <summary>The RID of the AS object written.</summary>
        public uint GetRid() => AsObject.RID.RID;

        /// <summary>Keeps the value written to the attribute.</summary>
        protected IDataAccessResult Write(string attribute, object value)
        {
            // Indexer assignment replaces an earlier value rather than throwing on a repeated
            // attribute name.
            m_Values[attribute] = value;
            return DataAccessResult.Success();
        }

        public IDataAccessResult SetName(string name) => Write("Name", name);

        public IDataAccessResult SetLastModified(DateTime lastModified) => Write("LastModified", lastModified);

        public IDataAccessResult SetLoadMemorySize(uint loadMemorySize) => Write("LoadMemorySize", loadMemorySize);

        // The attributes the transformators write to the AS objects of events, OBs and areas (each kept by its name).
        public IDataAccessResult SetACCcommunicationEventConfig(uint eventRid) => Write("ACCcommunicationEventConfig", eventRid);
        public IDataAccessResult SetCPUredundancyError(uint eventRid) => Write("CPUredundancyError", eventRid);
        public IDataAccessResult SetCyclicEvent(uint eventRid) => Write("CyclicEvent", eventRid);
        public IDataAccessResult SetDiagnosticError(uint eventRid) => Write("DiagnosticError", eventRid);
        public IDataAccessResult SetIOaccessError(uint eventRid) => Write("IOaccessError", eventRid);
        public IDataAccessResult SetIOredundancyError(uint eventRid) => Write("IOredundancyError", eventRid);
        public IDataAccessResult SetRemanence(uint retainMemorySize) => Write("Remanence", retainMemorySize);
        public IDataAccessResult SetPeripheralAccessError(uint eventRid) => Write("PeripheralAccessError", eventRid);
        public IDataAccessResult SetProcessEventConfig(uint eventRid) => Write("ProcessEventConfig", eventRid);
        public IDataAccessResult SetProfileEvent(uint eventRid) => Write("ProfileEvent", eventRid);
        public IDataAccessResult SetProgramCycle(uint eventRid) => Write("ProgramCycle", eventRid);
        public IDataAccessResult SetProgrammingError(uint eventRid) => Write("ProgrammingError", eventRid);
        public IDataAccessResult SetPullPlugEvent(uint eventRid) => Write("PullPlugEvent", eventRid);
        public IDataAccessResult SetRackStationFailure(uint eventRid) => Write("RackStationFailure", eventRid);
        public IDataAccessResult SetStartupEvent(uint eventRid) => Write("StartupEvent", eventRid);
        public IDataAccessResult SetStatusEvent(uint eventRid) => Write("StatusEvent", eventRid);
        public IDataAccessResult SetSynchronousCycleEvent(uint eventRid) => Write("SynchronousCycleEvent", eventRid);
        public IDataAccessResult SetTechnologyEvent(uint eventRid) => Write("TechnologyEvent", eventRid);
        public IDataAccessResult SetTimeDelayEvent(uint eventRid) => Write("TimeDelayEvent", eventRid);
        public IDataAccessResult SetTimeError(uint eventRid) => Write("TimeError", eventRid);
        public IDataAccessResult SetTimeOfDayEvent(uint eventRid) => Write("TimeOfDayEvent", eventRid);
        public IDataAccessResult SetUpdateEvent(uint eventRid) => Write("UpdateEvent", eventRid);
        public IDataAccessResult SetAccessErrorMode(int accessErrorMode) => Write("AccessErrorMode", accessErrorMode);
        public IDataAccessResult SetPIP(ushort processImagePartition) => Write("PIP", processImagePartition);
        public IDataAccessResult SetStartInfoType(int startInfoType) => Write("StartInfoType", startInfoType);
        /// <summary>
        /// Both SetRemanence overloads write under "Remanence", so the later call wins, and the
        /// stored value is a uint or a ushort depending on which overload ran; casting it to the
        /// other type throws InvalidCastException.
        /// </summary>
        public IDataAccessResult SetRemanence(ushort retainMemorySize) => Write("Remanence", retainMemorySize);
        /// <summary>
        /// Each call overwrites the same "AddLink" key, so only the last linked writer is kept.
        /// </summary>
        public IDataAccessResult AddLink(DACPrivate.ASOM_v01.IASObjectSimpleWriter linkedObject) => Write("AddLink", linkedObject);
        public IDataAccessResult SetEventNumber(ushort eventNumber) => Write("EventNumber", eventNumber);
        public IDataAccessResult SetLastUserModified(System.DateTime lastUserModified) => Write("LastUserModified", lastUserModified);
        /// <summary>
        /// The dictionary reference itself is stored, so later changes the caller makes to it show
        /// up in Values.
        /// </summary>
        public IDataAccessResult SetObjectsSignature(System.Collections.Generic.IDictionary<uint, byte[]> objectsSignature) => Write("ObjectsSignature", objectsSignature);
        public IDataAccessResult SetParameterDBnumber(ushort parameterDBNumber) => Write("ParameterDBnumber", parameterDBNumber);
        public IDataAccessResult SetTransformationEvent(uint eventRid) => Write("TransformationEvent", eventRid);
        public IDataAccessResult SetCalculationLoad(ushort calculationLoad) => Write("CalculationLoad", calculationLoad);
        public IDataAccessResult SetCpuNumber(ushort cpuNumber) => Write("CpuNumber", cpuNumber);
        public IDataAccessResult SetLookAheadEvent(uint eventRid) => Write("LookAheadEvent", eventRid);
        public IDataAccessResult SetCamCpuNumber(ushort cpuNumber) => Write("CamCpuNumber", cpuNumber);

        /// <summary>Sets or clears the bit of the object's flags.</summary>
        public IDataAccessResult SetFlag(uint flag, bool value)
        {
            // Flags start at 0 when none were written yet; the stored value is unboxed as uint,
            // which is the type SetFlag writes under "Flags".
            uint flags = m_Values.TryGetValue("Flags", out object current) ? (uint)current : 0u;
            // Setting ORs the bit in and clearing ANDs with its complement; flags 0b0101 with flag
            // 0b0100 cleared gives 0b0001, and then setting 0b0010 gives 0b0011.
            return Write("Flags", value ? flags | flag : flags & ~flag);
        }
    }
}
