/*
 * Maps a handler block's core subtype to the event data linked to it: a relation id, the full
 * class name of the event data type, and a flag. The static factory compares the subtype against a
 * fixed chain of subtype checks. It fills three locals in the first matching branch and hands them
 * to the private constructor, so the read-only properties are set once and never change.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Blocks.DOLInternal.Plus.OB
{
    public struct OBEventInfo
    {
        /// <summary>
        /// Every matching branch sets both the relation id and the class name from the same event
        /// data type, and some also set the flag. A new subtype therefore needs one more else-if
        /// that sets both values, plus the flag where that applies.
        /// </summary>
        public static OBEventInfo GetOBEventInfo(ICoreObject handlerOB)
        {
            // These defaults are what an unmatched subtype gets back: TargetAggregated false,
            // RelationId.InvalidId and an empty class name. No exception is thrown, so callers
            // must test for InvalidId themselves.
            bool targetAggregated = false;
            RelationId relationId = RelationId.InvalidId;
            string fullClassName = string.Empty;

            // The subtype is read once and reused by every comparison below, which are tried top
            // to bottom until one matches.
            var subType = handlerOB.GetCoreSubtype();

            if (Welrator.PlcLanguages.StringDefs.OBSubtypes.EqualsProgramCycle(subType))
            {
                // Four subtypes set the flag: program cycle, startup, time error and diagnostic
                // error. Each of them uses a ControllerTargetData2… relation. Every other branch
                // uses a relation whose name ends in Events and leaves the flag false.
                targetAggregated = true;
                relationId = ProgramCycleEventData.InRelations.ControllerTargetData2ProgramCycleEventData;
                fullClassName = ProgramCycleEventData.FullName;
            }
            else if (Welrator.PlcLanguages.StringDefs.OBSubtypes.EqualsStartUp(subType))
            {
                targetAggregated = true;
                relationId = StartupEventData.InRelations.ControllerTargetData2StartupEventData;
                fullClassName = StartupEventData.FullName;
            }
            else if (Welrator.PlcLanguages.StringDefs.OBSubtypes.EqualsTimeDelayInterrupt(subType))
            {
                // The flag keeps its default of false here, as in every branch that uses an
                // …Events relation.
                relationId = TimeDelayEventData.InRelations.TimeDelayEvents;
                fullClassName = TimeDelayEventData.FullName;
            }
            else if (Welrator.PlcLanguages.StringDefs.OBSubtypes.EqualsCyclicInterrupt(subType))
            {
                relationId = CyclicInterruptEventData.InRelations.CyclicInterruptEvents;
                fullClassName = CyclicInterruptEventData.FullName;
            }
            else if (Welrator.PlcLanguages.StringDefs.OBSubtypes.EqualsTimeErrorInterrupt(subType))
            {
                targetAggregated = true;
                relationId = TimeErrorEventData.InRelations.ControllerTargetData2TimeErrorEventData;
                fullClassName = TimeErrorEventData.FullName;
            }
            else if (Welrator.PlcLanguages.StringDefs.OBSubtypes.EqualsDiagnosticErrorInterrupt(subType))
            {
                targetAggregated = true;
                relationId = DiagnosticErrorEventData.InRelations.ControllerTargetData2DiagnosticErrorEventData;
                fullClassName = DiagnosticErrorEventData.FullName;
            }
            else if (Welrator.PlcLanguages.StringDefs.OBSubtypes.EqualsPullPlug(subType))
            {
                relationId = PullPlugEventData.InRelations.PullPlugEvents;
                fullClassName = PullPlugEventData.FullName;
            }
            else if (Welrator.PlcLanguages.StringDefs.OBSubtypes.EqualsPeripheralAccessError(subType))
            {
                relationId = PeripheralAccessErrorEventData.InRelations.PeripheralAccessErrorEvents;
                fullClassName = PeripheralAccessErrorEventData.FullName;
            }
            else if (Welrator.PlcLanguages.StringDefs.OBSubtypes.EqualsRackStationFailure(subType))
            {
                relationId = RackStationFailureEventData.InRelations.RackStationFailureEvents;
                fullClassName = RackStationFailureEventData.FullName;
            }
            else if (Welrator.PlcLanguages.StringDefs.OBSubtypes.EqualsProgrammingError(subType))
            {
                relationId = ProgrammingErrorEventData.InRelations.ProgrammingErrorEvents;
                fullClassName = ProgrammingErrorEventData.FullName;
            }
            else if (Welrator.PlcLanguages.StringDefs.OBSubtypes.EqualsIOAccessError(subType))
            {
                relationId = IOAccessErrorEventData.InRelations.IOAccessErrorEvents;
                fullClassName = IOAccessErrorEventData.FullName;
            }
            else if (Welrator.PlcLanguages.StringDefs.OBSubtypes.EqualsTimeOfDay(subType))
            {
                relationId = TimeOfDayEventData.InRelations.TimeOfDayEvents;
                fullClassName = TimeOfDayEventData.FullName;
            }
            else if (Welrator.PlcLanguages.StringDefs.OBSubtypes.EqualsSynchronousCycle(subType))
            {
                relationId = SynchronousCycleEventData.InRelations.SynchronousCycleEvents;
                fullClassName = SynchronousCycleEventData.FullName;
            }
            else if (Welrator.PlcLanguages.StringDefs.OBSubtypes.EqualsProfile(subType))
            {
                relationId = ProfileEventData.InRelations.ProfileEvents;
                fullClassName = ProfileEventData.FullName;
            }
            else if (Welrator.PlcLanguages.StringDefs.OBSubtypes.EqualsUpdate(subType))
            {
                relationId = UpdateEventData.InRelations.UpdateEvents;
                fullClassName = UpdateEventData.FullName;
            }
            else if (Welrator.PlcLanguages.StringDefs.OBSubtypes.EqualsStatus(subType))
            {
                relationId = StatusEventData.InRelations.StatusEvents;
                fullClassName = StatusEventData.FullName;
            }
            else if (Welrator.PlcLanguages.StringDefs.OBSubtypes.EqualsTransformation(subType))
            {
                relationId = TransformationEventData.InRelations.TransformationEvents;
                fullClassName = TransformationEventData.FullName;
            }
            else if (Welrator.PlcLanguages.StringDefs.OBSubtypes.EqualsIORedundancyError(subType))
            {
                relationId = IORedundancyErrorEventData.InRelations.IORedundancyErrorrEvents;
                fullClassName = IORedundancyErrorEventData.FullName;
            }
            else if (Welrator.PlcLanguages.StringDefs.OBSubtypes.EqualsCPURedundancyError(subType))
            {
                relationId = CPURedundancyErrorEventData.InRelations.CPURedundancyErrorrEvents;
                fullClassName = CPURedundancyErrorEventData.FullName;
            }
            else if (Welrator.PlcLanguages.StringDefs.OBSubtypes.EqualsLookAhead(subType))
            {
                relationId = LookAheadEventData.InRelations.LookAheadEvents;
                fullClassName = LookAheadEventData.FullName;
            }

            // Example: a time delay interrupt subtype yields false,
            // TimeDelayEventData.InRelations.TimeDelayEvents and TimeDelayEventData.FullName. A
            // startup subtype yields true, the ControllerTargetData2StartupEventData relation and
            // StartupEventData.FullName.
            return new OBEventInfo(targetAggregated, relationId, fullClassName);
        }

        /// <summary>
        /// Private, so instances come only from GetOBEventInfo or from default(OBEventInfo). The
        /// latter leaves FullClassName null rather than the empty string the factory uses.
        /// </summary>
        private OBEventInfo(bool targetAggregated, RelationId relationId, string fullClassName)
        {
            TargetAggregated = targetAggregated;
            RelationId = relationId;
            FullClassName = fullClassName;
        }

        public bool TargetAggregated { get; }
        public RelationId RelationId { get; }
        public string FullClassName { get; }
    }
}
