/*
 * Turns a diagnostics result buffer into trace events, nested property trees and filter
 * configurations for an event view. ReadEventsBuffer walks the buffer's UI entries in order and
 * sends FB entries and alarm entries to separate readers. Each reader builds an Event with its
 * property containers and, as a side effect, adds filter paths to the shared m_FilterConfigs map
 * and bumps the counters that feed the statistics. After the loop, group nodes are added only
 * where a child path exists, and events and filters go to the trace record in one batch. Block
 * lookups and units are cached on the instance until Clear or Dispose.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.ExternalAccess;
using Siemens.Welrator.Hwcn.Basics.Utilities;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.Lang.Platform.Interfaces.ModelBind;
using Siemens.Welrator.Lang.Toolbox.DotNet.Collections;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.UIUtilities.Platform.ModelBind;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Tech.SMC.Helpers;
using Siemens.Welrator.Tech.TODiagnostics;
using Siemens.Welrator.Tech.TODiagnostics.BusinessLogic;
using Siemens.TechTrace.Device.Plc.Common;
using Siemens.TechTrace.Device.Plc.CultureVariant;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.DistributedTrace.Interfaces;
using Siemens.TechTrace.Editor.Interfaces.Events;
using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.TechTrace.Editor.Interfaces.Sampling;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
using ITODiagnosticsEntry = Siemens.Welrator.Tech.TODiagnostics.ITODiagnosticsEntry;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;

namespace Siemens.TechTrace.Device.Plc.S71500.Helper
{
    internal class ToDiagnosticsBufferReader : IToDiagnosticsBufferReader, IDisposable
    {
        /// <summary>
        /// Joins descriptions when several sources write to the same filter path in
        /// CreateFilterConfig, so each merged text sits on its own line.
        /// </summary>
        private const string s_DescriptionSeparator = ";\n";

        /// <summary>
        /// Help file names used in HelpLinkData: alarm and ErrorId links point into the first,
        /// motion command links into the second.
        /// </summary>
        private const string s_AlarmShortHelpFileName = "Alarm1500MC";
        private const string s_MotionCommandShortHelpFileName = "ProgFBSMC";

        private static readonly Type s_ResourceType = typeof(Resources);

        /// <summary>
        /// Keys are the raw AlarmType strings from alarm entries; the values are localized at
        /// lookup time in GetAlarmType. GetAlarmGroup checks the same four strings to choose a
        /// filter group.
        /// </summary>
        private static readonly Dictionary<string, MultiLanguageString> s_AlarmTypes = new Dictionary<string, MultiLanguageString>
        {
            { "MC Fatal Alarm", new MultiLanguageString("AlarmType_McFatalAlarm", s_ResourceType) },
            { "MC Alarm", new MultiLanguageString("AlarmType_McAlarm", s_ResourceType) },
            { "MC Warning", new MultiLanguageString("AlarmType_McWarning", s_ResourceType) },
            { "Program alarm", new MultiLanguageString("AlarmType_ProgramAlarm", s_ResourceType) }
        };

        /// <summary>
        /// Maps the FB entry's FBType to a localized status word; types missing here yield an empty
        /// status, which GetFbStatus may still extend with an aborted or error suffix.
        /// </summary>
        private static readonly Dictionary<FBTypeEnum, MultiLanguageString> s_FbTypeStatusMap = new Dictionary<FBTypeEnum, MultiLanguageString>
        {
            { FBTypeEnum.eCHANGE, new MultiLanguageString("EventStatus_Change", s_ResourceType) },
            { FBTypeEnum.eICAUSE, new MultiLanguageString("EventStatus_FirstInformation", s_ResourceType) },
            { FBTypeEnum.eJEB, new MultiLanguageString("EventStatus_Start", s_ResourceType) },
            { FBTypeEnum.eJER, new MultiLanguageString("EventStatus_Update", s_ResourceType) },
            { FBTypeEnum.eJEE, new MultiLanguageString("EventStatus_End", s_ResourceType) },
            { FBTypeEnum.eJEF, new MultiLanguageString("EventStatus_Error", s_ResourceType) },
            { FBTypeEnum.eJEA, new MultiLanguageString("EventStatus_Aborted", s_ResourceType) }
        };

        /// <summary>
        /// Keyed by the parameter DataType string. A hit gives the TypeCode for display and a
        /// parser for the raw text value. The "Array" keys share the element parser, which
        /// CreateEventNumberPropertyArray applies to each ';'-separated element. Any DataType not
        /// found here is shown as plain text.
        /// </summary>
        private static readonly Dictionary<string, (TypeCode TypeCode, Func<string, ValueUnion> ParseCallback)> s_TypeCodeMap =
            new Dictionary<string, (TypeCode TypeCode, Func<string, ValueUnion> ParseCallback)>
            {
                { nameof(SByte), (TypeCode.SByte, value => new ValueUnion(sbyte.Parse(value), true)) },
                { nameof(Byte), (TypeCode.Byte, value => new ValueUnion(byte.Parse(value), true)) },
                { nameof(Int16), (TypeCode.Int16, value => new ValueUnion(short.Parse(value), true)) },
                { nameof(UInt16), (TypeCode.UInt16, value => new ValueUnion(ushort.Parse(value), true)) },
                { nameof(Int32), (TypeCode.Int32, value => new ValueUnion(int.Parse(value), true)) },
                { nameof(UInt32), (TypeCode.UInt32, value => new ValueUnion(uint.Parse(value), true)) },
                { nameof(Int64), (TypeCode.Int64, value => new ValueUnion(long.Parse(value), true)) },
                { nameof(UInt64), (TypeCode.UInt64, value => new ValueUnion(ulong.Parse(value), true)) },
                { nameof(Single), (TypeCode.Single, value => new ValueUnion(float.Parse(value), true)) },
                { nameof(Double), (TypeCode.Double, value => new ValueUnion(double.Parse(value), true)) },
                { nameof(Int32) + "Array", (TypeCode.Int32, value => new ValueUnion(int.Parse(value), true)) },
                { nameof(Double) + "Array", (TypeCode.Double, value => new ValueUnion(double.Parse(value), true)) }
            };

        /// <summary>
        /// Both ends of each range are inclusive and the ranges do not overlap, so
        /// SelectErrorHelpId finds at most one match. Values between ranges, for example 0x8090 to
        /// 0x809F or 0x8100 to 0x810F, match nothing and give an empty help id.
        /// </summary>
        private static readonly Dictionary<(int From, int To), string> s_ErrorRanges = new Dictionary<(int From, int To), string>
        {
            { (0x0000, 0x800F), "160001" },
            { (0x8010, 0x801F), "160002" },
            { (0x8020, 0x802F), "160003" },
            { (0x8030, 0x803F), "160004" },
            { (0x8040, 0x804F), "160005" },
            { (0x8050, 0x805F), "160006" },
            { (0x8060, 0x806F), "160007" },
            { (0x8070, 0x807F), "160008" },
            { (0x8080, 0x808F), "160009" },
            { (0x80A0, 0x80AF), "160010" },
            { (0x80B0, 0x80BF), "160011" },
            { (0x80C0, 0x80CF), "160012" },
            { (0x80D0, 0x80DF), "160013" },
            { (0x80E0, 0x80EF), "160014" },
            { (0x80F0, 0x80FE), "160015" },
            { (0x8110, 0x8120), "160016" },
            { (0x8130, 0x813F), "160017" },
            { (0x8200, 0x82FF), "160018" },
            { (0x8FF0, 0x8FFF), "160019" }
        };

        /// <summary>
        /// Keyed by FB block name; a block name not listed gives an empty ContextId in the
        /// command's help link.
        /// </summary>
        private static readonly Dictionary<string, string> s_MotionCommandHelpIds = new Dictionary<string, string>
        {
            { "MC_Power", "175000" },
            { "MC_Reset", "175008" },
            { "MC_Home", "175001" },
            { "MC_Halt", "175007" },
            { "MC_MoveAbsolute", "175005" },
            { "MC_MoveRelative", "175004" },
            { "MC_MoveVelocity", "175003" },
            { "MC_MoveJog", "175002" },
            { "MC_MoveSuperimposed", "175006" },
            { "MC_SetSensor", "175013" },
            { "MC_Stop", "175009" },
            { "MC_WriteParameter", "175011" },
            { "MC_SetAxisSTW", "175012" },
            { "MC_SaveAbsoluteEncoderData", "175014" },
            { "MC_PositionProfile", "175015" },
            { "MC_MeasuringInput", "175452" },
            { "MC_MeasuringInputCyclic", "175454" },
            { "MC_AbortMeasuringInput", "175453" },
            { "MC_OutputCam", "175450" },
            { "MC_CamTrack", "175451" },
            { "MC_GearIn", "175300" },
            { "MC_GearInPos", "175303" },
            { "MC_GearInVelocity", "175310" },
            { "MC_GearOut", "175305" },
            { "MC_PhasingAbsolute", "175302" },
            { "MC_PhasingRelative", "175301" },
            { "MC_CamIn", "175403" },
            { "MC_CamOut", "175306" },
            { "MC_SynchronizedMotionSimulation", "175304" },
            { "MC_LeadingValueAdditive", "175307" },
            { "MC_OffsetAbsolute", "175311" },
            { "MC_OffsetRelative", "175312" },
            { "MC_GetPNSyncCounter", "175314" },
            { "MC_InterpolateCam", "175400" },
            { "MC_GetCamFollowingValue", "175401" },
            { "MC_GetCamLeadingValue", "175402" },
            { "MC_GetCamFollowingValueCyclic", "175313" },
            { "MC_CopyCamData", "175404" },
            { "MC_SetCamRangeScaling", "175405" },
            { "MC_MotionInPosition", "175200" },
            { "MC_MotionInVelocity", "175201" },
            { "MC_MotionInSuperimposed", "175202" },
            { "MC_HaltSuperimposed", "175203" },
            { "MC_MotionInSuperimposedAxes", "175204" },
            { "MC_TorqueLimiting", "175100" },
            { "MC_TorqueAdditive", "175101" },
            { "MC_TorqueRange", "175102" },
            { "MC_GroupInterrupt", "175509" },
            { "MC_GroupContinue", "175510" },
            { "MC_GroupStop", "175511" },
            { "MC_MoveLinearAbsolute", "175503" },
            { "MC_MoveLinearRelative", "175504" },
            { "MC_MoveCircularAbsolute", "175505" },
            { "MC_MoveCircularRelative", "175506" },
            { "MC_MoveDirectAbsolute", "175507" },
            { "MC_MoveDirectRelative", "175508" },
            { "MC_TrackConveyorBelt", "175518" },
            { "MC_KinematicsMotionSimulation", "175521" },
            { "MC_DefineWorkspaceZone", "175512" },
            { "MC_DefineKinematicsZone", "175513" },
            { "MC_SetWorkspaceZoneActive", "175514" },
            { "MC_SetWorkspaceZoneInactive", "175515" },
            { "MC_SetKinematicsZoneActive", "175516" },
            { "MC_SetKinematicsZoneInactive", "175517" },
            { "MC_DefineTool", "175502" },
            { "MC_SetTool", "175501" },
            { "MC_SetOcsFrame", "175500" },
            { "MC_KinematicsTransformation", "175519" },
            { "MC_InverseKinematicsTransformation", "175520" },
            { "MC_LoadProgram", "175050" },
            { "MC_RunProgram", "175051" },
            { "MC_StopProgram", "175052" }
        };

        /// <summary>
        /// Maps a block name to the block found for it, including null results, so a name that is
        /// not found is looked up only once until Clear.
        /// </summary>
        private readonly Dictionary<string, ICoreObject> m_BlockObjectCache = new Dictionary<string, ICoreObject>();
        private readonly IEventStatisticsHelper m_EventStatisticsHelper;

        /// <summary>
        /// The trace record supplies the filter service and statistics object cached below, and it
        /// receives the finished event list.
        /// </summary>
        private readonly ITraceRecordEvent m_TraceRecordEvent;
        private readonly IEventFilters m_EventFilters;
        private readonly EventStatistics m_EventStatistics;
        private readonly IBlockService m_BlockService;
        private readonly ICoreObject m_DeviceCoreObject;
        private readonly DeviceUnitProvider m_DeviceUnitProvider;
        /// <summary>
        /// Keyed by the quoted full parameter name built in GetUnit, so the same parameter name on
        /// different blocks is cached separately.
        /// </summary>
        private readonly Dictionary<string, string> m_UnitCache = new Dictionary<string, string>();
        /// <summary>
        /// Filter paths rebuilt by CreateFilterGroupPaths at the start of each read. They must be
        /// set before any entry is processed, because GetFbStatus and ReadDiagnosticsAlarmEntry
        /// build child paths under them.
        /// </summary>
        private string m_AlarmStatusGroup;
        private string m_AlarmEventGroup;
        private string m_McFatalAlarmEventGroup;
        private string m_McAlarmEventGroup;
        private string m_McWarningEventGroup;
        private string m_ProgramAlarmEventGroup;
        private string m_ErrorStatesStatusGroup;
        private string m_NormalStatesStatusGroup;

        /// <summary>
        /// Statistics counters. Errors, aborted commands and alarms are incremented while entries
        /// are read, and the TO and MC command counts are set from distinct-name sets once the loop
        /// ends. ResetEventStatisticsCounters sets all six back to zero.
        /// </summary>
        private int m_EventsCount;
        private int m_McCommandsCount;
        private int m_AbortedCommandsCount;
        private int m_ErrorsCount;
        private int m_AlarmsCount;
        private int m_ToCount;

        /// <summary>
        /// Created fresh by each ReadEventsBuffer call. m_FilterConfigs is a SortedDictionary, so
        /// CreateFilters receives the configs ordered by path string.
        /// </summary>
        private IList<Event> m_Events;
        private IDictionary<string, FilterConfig> m_FilterConfigs;
        /// <summary>
        /// True when at least one FB entry in the current buffer has a non-empty TO group.
        /// AddEventContainer then shows a Group row on every FB event, so rows stay aligned even
        /// for events without a group.
        /// </summary>
        private bool m_HasMotionFbGroup;

        /// <summary>
        /// Caches the services used on every read. The statistics helper is initialized once here,
        /// while SetEventStatistics only clears and refills the properties after each read.
        /// </summary>
        public ToDiagnosticsBufferReader(ITraceRecordEvent traceRecordEvent, ICoreObject deviceCoreObject, IWorkingContext workingContext, IEventStatisticsHelper eventStatisticsHelper)
        {
            m_TraceRecordEvent = traceRecordEvent;
            m_EventFilters = m_TraceRecordEvent.EventFilters;
            m_EventStatistics = m_TraceRecordEvent.EventStatistics;
            m_DeviceUnitProvider = new DeviceUnitProvider(workingContext);

            m_DeviceCoreObject = deviceCoreObject;
            // The block service is resolved from the device object and used by GetUnit to find
            // blocks on this device.
            m_BlockService = m_DeviceCoreObject.GetCommonService<IBlockService>();
            m_EventStatisticsHelper = eventStatisticsHelper;

            m_EventStatisticsHelper.InitializeStatistics();
        }

        /// <summary>
        /// Reads one buffer: it resets the per-read collections, builds the group paths, processes
        /// each entry, then hands over events, filters and statistics. Calling it on an empty
        /// buffer still adds the predefined groups whose child paths exist and sends an empty event
        /// list and zeroed TO and command counts.
        /// </summary>
        public void ReadEventsBuffer(ITODiagnosticsResultBuffer buffer)
        {
            // The entry count is taken from UIEntries, so null entries still count as events in
            // the statistics even though ProcessDiagnosticsEntry skips them.
            m_EventsCount = buffer.UIEntries.Count;
            m_Events = new List<Event>();
            m_FilterConfigs = new SortedDictionary<string, FilterConfig>();

            // Must run before the loop, because the readers build child filter paths under the
            // group fields set here.
            CreateFilterGroupPaths();

            // Sets of distinct names. The MC command count is the number of different FB block
            // names, not the number of FB entries; for example three MC_Power entries and one
            // MC_Halt entry give a count of 2.
            ISet<string> foundMcCommands = new HashSet<string>();
            ISet<string> foundTOs = new HashSet<string>();

            if (m_EventsCount > 0)
            {
                // Worked out before any entry is read, because AddEventContainer needs the value
                // for every FB entry, including those that come before the first entry with a
                // group.
                m_HasMotionFbGroup = buffer.UIEntries.OfType<ITODiagnosticsFBEntry>().Any(entry => !string.IsNullOrWhiteSpace(GetToGroup(entry.TOStructure)));

                for (int uiEntryIndex = 0; uiEntryIndex < m_EventsCount; uiEntryIndex++)
                {
                    ProcessDiagnosticsEntry(uiEntryIndex, buffer, foundMcCommands, foundTOs);
                }

                m_ToCount = foundTOs.Count;
                m_McCommandsCount = foundMcCommands.Count;
            }

            // Runs after all entries, since CreateGroupIfChildExists only adds a group node when
            // some entry already created a path below it.
            CreatePredefinedGroups();
            m_TraceRecordEvent.EventContainer.AddEvents(m_Events);
            m_EventFilters.CreateFilters(m_FilterConfigs.Values);
            SetEventStatistics();
        }

        /// <summary>
        /// Empties the collections and caches and zeroes the counters. It needs a prior
        /// ReadEventsBuffer, because m_Events and m_FilterConfigs are first created there.
        /// </summary>
        public void Clear()
        {
            m_Events.Clear();
            m_FilterConfigs.Clear();
            m_BlockObjectCache.Clear();
            m_UnitCache.Clear();

            ResetEventStatisticsCounters();
        }

        /// <summary>
        /// Disposes the unit provider and empties the caches; the event and filter collections are
        /// left as they are.
        /// </summary>
        public void Dispose()
        {
            DisposeHelper.CallDispose(m_DeviceUnitProvider);
            m_BlockObjectCache?.Clear();
            m_UnitCache?.Clear();
        }

        /// <summary>
        /// Replaces the statistics shown for the trace record with the counters from the last read.
        /// </summary>
        private void SetEventStatistics()
        {
            m_EventStatistics.ClearProperties();
            m_EventStatisticsHelper.AddStatistics(m_EventsCount, m_McCommandsCount, m_AbortedCommandsCount, m_ErrorsCount, m_AlarmsCount, m_ToCount);
        }

        /// <summary>
        /// Builds and stores the event for one entry. The entry index doubles as the event id, so a
        /// null entry leaves a gap in the ids. Entries that are neither FB nor alarm entries
        /// produce no event and change no counter.
        /// </summary>
        private void ProcessDiagnosticsEntry(int uiEntryIndex, ITODiagnosticsResultBuffer buffer, ISet<string> eventNames, ISet<string> toNames)
        {
            ITODiagnosticsEntry diagnosticsEntry = buffer.UIEntries[uiEntryIndex];

            if (diagnosticsEntry == null)
            {
                return;
            }

            int id = uiEntryIndex;
            ulong timestamp = diagnosticsEntry.Timestamp;

            Event traceEvent = null;

            if (diagnosticsEntry is ITODiagnosticsFBEntry fbEntry)
            {
                traceEvent = ReadDiagnosticsFbEntry(id, timestamp, diagnosticsEntry.EntryType, fbEntry);
                // The block name is the MC command name added to the distinct command set.
                eventNames.Add(traceEvent.EventName);
            }
            else if (diagnosticsEntry is ITODiagnosticsAlarmEntry alarmEntry)
            {
                traceEvent = ReadDiagnosticsAlarmEntry(id, timestamp, diagnosticsEntry.EntryType, alarmEntry);
                m_AlarmsCount++;
            }

            if (traceEvent != null)
            {
                m_Events.Add(traceEvent);

                // Objects with a name count towards the distinct TO total for both FB and alarm
                // events.
                if (!String.IsNullOrEmpty(traceEvent.Object))
                {
                    toNames.Add(traceEvent.Object);
                }
            }
        }

        private void ResetEventStatisticsCounters()
        {
            m_EventsCount = 0;
            m_McCommandsCount = 0;
            m_AbortedCommandsCount = 0;
            m_ErrorsCount = 0;
            m_AlarmsCount = 0;
            m_ToCount = 0;
        }

        /// <summary>
        /// Localized entry-type label shown as the event type; other entry types give an empty
        /// string.
        /// </summary>
        private string GetEntryType(TODiagnosticsEntryType entryType)
        {
            switch (entryType)
            {
                case TODiagnosticsEntryType.EntryTypeFB:
                    return Resources.EventProperty_MotionControlCommand;
                case TODiagnosticsEntryType.EntryTypeAlarm:
                    return Resources.EventProperty_AlarmEntryType;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Label for the first meta row, which holds the command name for FB entries and the alarm
        /// name for alarm entries.
        /// </summary>
        private string GetEntryPropertyName(TODiagnosticsEntryType entryType)
        {
            switch (entryType)
            {
                case TODiagnosticsEntryType.EntryTypeFB:
                    return Resources.EventProperty_Command;
                case TODiagnosticsEntryType.EntryTypeAlarm:
                    return Resources.EventProperty_Alarm;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Builds an FB event. The caller block is the first stack element's name and the instance
        /// is the instance DB name, both empty when absent. GetProblemType and GetFbStatus are each
        /// called once here, because each one updates counters or filters as a side effect.
        /// </summary>
        private Event ReadDiagnosticsFbEntry(int id, ulong timestamp, TODiagnosticsEntryType entryType, ITODiagnosticsFBEntry fBEntry)
        {
            string mainTo = fBEntry.MainTO;
            string toType = GetToType(fBEntry.StaticParameter, mainTo);
            var traceEvent = new Event(id: id, timestamp: timestamp, eventProblemType: GetProblemType(fBEntry), eventType: GetEntryType(entryType), eventName: fBEntry.BlockName, objectName: mainTo,
                objectType: toType, group: GetToGroup(fBEntry.TOStructure), status: GetFbStatus(fBEntry), callerBlock: fBEntry.Stack?.FirstOrDefault()?.Name ?? string.Empty,
                instance: fBEntry.DBInstanceData?.Name ?? string.Empty,
                helpLink: new HelpLinkData {ShortHelpFileName = s_MotionCommandShortHelpFileName, ContextId = s_MotionCommandHelpIds.TryGetValue(fBEntry.BlockName, out string contextId) ? contextId : string.Empty});

            var eventPropertyContainer = AddEventContainer(entryType, traceEvent);

            // Adds the reference section inside the meta-information container returned just
            // above, not as a top-level property of the event.
            AddReferenceContainer(eventPropertyContainer, fBEntry);

            // Parameter values are skipped when the entry failed to parse; such events are marked
            // ParsingError by GetProblemType.
            if (!fBEntry.ParsingError)
            {
                // The main TO name, not the block name, is passed as the block name, so units are
                // looked up on a DB whose name matches the main TO.
                traceEvent.AddProperty(GetParametersPropertyContainer(mainTo, Resources.EventProperty_InputValues, fBEntry.InputParameter));
                traceEvent.AddProperty(GetParametersPropertyContainer(mainTo, Resources.EventProperty_OutputValues, fBEntry.OutputParameter));
            }

            // The TO structure goes into the object filter tree with its leaf icon based on the TO
            // type, while the motion structure goes into the event filter tree.
            HandleDataStructure(fBEntry.TOStructure, GetFilterIcon(toType), FilterIcon.Structure, m_EventFilters.ObjectFilterRoot);
            HandleDataStructure(fBEntry.MotionStructure, FilterIcon.CommandCamPositioner, FilterIcon.FolderView, m_EventFilters.EventFilterRoot);

            return traceEvent;
        }

        /// <summary>
        /// Builds an alarm event. Alarms are always of problem type Alarm, and they carry no caller
        /// block or instance. Each alarm adds one leaf under the alarm status group and one under
        /// its alarm-type group, and that second leaf carries the alarm text as its description.
        /// </summary>
        private Event ReadDiagnosticsAlarmEntry(int id, ulong timestamp, TODiagnosticsEntryType entryType, ITODiagnosticsAlarmEntry alarmEntry)
        {
            string eventName = alarmEntry.Name;
            string status = GetAlarmStatus(alarmEntry);
            var helpLink = GetAlarmLinkData(alarmEntry);
            var traceEvent = new Event(id, timestamp, EventProblemType.Alarm, GetAlarmType(alarmEntry), eventName, alarmEntry.TO, GetToType(alarmEntry.TOType), GetToGroup(alarmEntry.TOStructure), status, string.Empty, string.Empty, helpLink);

            AddEventContainer(entryType, traceEvent);

            traceEvent.AddProperty(EventTextProperty.CreateTextAreaProperty(Resources.EventProperty_AlarmText, alarmEntry.EventText));

            // The object tree leaf icon comes from the object type.
            HandleDataStructure(alarmEntry.TOStructure, GetFilterIcon(traceEvent.ObjectType), FilterIcon.Structure, m_EventFilters.ObjectFilterRoot);

            var statusFilterConfigPath = m_EventFilters.CreateFilterPath(m_AlarmStatusGroup, status);
            var eventFilterConfigPath = m_EventFilters.CreateFilterPath(GetAlarmGroup(alarmEntry), eventName);

            CreateFilterConfig(statusFilterConfigPath, false, FilterIcon.AlarmsStatusLeaf, string.Empty);
            CreateFilterConfig(eventFilterConfigPath, false, FilterIcon.AlarmsEventLeaf, alarmEntry.EventText);

            return traceEvent;
        }

        /// <summary>
        /// Alarm status values other than ComesIn and Goes give an empty status, which still
        /// becomes a leaf under the alarm status group.
        /// </summary>
        private string GetAlarmStatus(ITODiagnosticsAlarmEntry alarmEntry)
        {
            switch (alarmEntry.Status)
            {
                case EventStatus.ComesIn:
                    return Resources.EventStatus_Incoming;
                case EventStatus.Goes:
                    return Resources.EventStatus_Gone;
                default: return String.Empty;
            }
        }

        /// <summary>
        /// The help id is "16" followed by the alarm name padded on the left to four digits with
        /// '0'; for example the name "501" gives "160501". A name of null gives just "16".
        /// </summary>
        private HelpLinkData GetAlarmLinkData(ITODiagnosticsAlarmEntry alarmEntry)
        {
            string alarmFromRcAlarm = "16" + alarmEntry.Name?.PadLeft(4, '0');

            return new HelpLinkData {
                ShortHelpFileName = s_AlarmShortHelpFileName,
                ContextId = alarmFromRcAlarm
            };
        }

        /// <summary>
        /// Finds the static parameter whose value equals the main TO name and derives the type from
        /// that parameter's data type. The first match wins, and an empty string is returned when
        /// nothing matches or the collection is null.
        /// </summary>
        private string GetToType(ICollection<ITODiagnosticsFBParameter> staticParameters, string mainTo)
        {
            string toType = string.Empty;

            if (staticParameters == null)
            {
                return toType;
            }

            foreach (var parameter in staticParameters)
            {
                if (parameter.Value.Equals(mainTo))
                {
                    toType = GetToType(parameter.DataType);
                    break;
                }
            }

            return toType;
        }

        /// <summary>
        /// Returns the fourth dot-separated segment when there are at least four; for example
        /// "A.B.C.TO_Cam.X" gives "TO_Cam". Shorter strings, such as "TO_Cam" or "A.B.TO_Cam", are
        /// returned unchanged.
        /// </summary>
        private string GetToType(string toDataType)
        {
            string[] splitted = toDataType.Split('.');

            if (splitted.Length < 4)
            {
                return toDataType;
            }

            return splitted[3];
        }

        /// <summary>
        /// The localized text uses the current UI culture, so the same entry can give different
        /// status strings, and therefore different filter paths, under another UI language.
        /// </summary>
        private string GetFbTypeStatus(FBTypeEnum fbType)
        {
            if (!s_FbTypeStatusMap.TryGetValue(fbType, out var status))
            {
                return string.Empty;
            }

            return status.ToString(CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Priority is parse error first, then aborted, then error. Only the winning case
        /// increments its counter, so an entry that is both aborted and in error counts as aborted
        /// only.
        /// </summary>
        private EventProblemType GetProblemType(ITODiagnosticsFBEntry fBEntry)
        {
            if (fBEntry.ParsingError)
            {
                return EventProblemType.ParsingError;
            }

            if (IsEventAborted(fBEntry.OutputParameter))
            {
                m_AbortedCommandsCount++;
                return EventProblemType.Aborted;
            }

            if (HasEventError(fBEntry.OutputParameter))
            {
                m_ErrorsCount++;
                return EventProblemType.Error;
            }

            return EventProblemType.Default;
        }

        /// <summary>
        /// Builds the status text and registers it as a status filter leaf. Aborted statuses sit
        /// directly under the status root, error statuses under the error group and all others
        /// under the normal group. For example eJEB with CommandAborted true gives the Start text
        /// plus the aborted suffix, while eJEA or eJEF give the fixed end-aborted text. With no
        /// output parameters, the plain FBType status is returned and no filter is created.
        /// </summary>
        private string GetFbStatus(ITODiagnosticsFBEntry fBEntry)
        {
            string fbStatus = GetFbTypeStatus(fBEntry.FBType);

            if (fBEntry.OutputParameter == null)
            {
                return fbStatus;
            }

            string filterConfigPath;
            FilterIcon filterIcon;

            if (IsEventAborted(fBEntry.OutputParameter))
            {
                fbStatus = fBEntry.FBType == FBTypeEnum.eJEA || fBEntry.FBType == FBTypeEnum.eJEF ? Resources.EventProperty_EndAborted : fbStatus + Resources.EventProperty_Aborted;
                filterConfigPath = m_EventFilters.StatusFilterRoot;
                filterIcon = FilterIcon.CommandAbortedLeaf;
            }
            else if (HasEventError(fBEntry.OutputParameter))
            {
                fbStatus = fBEntry.FBType == FBTypeEnum.eJEF ? Resources.EventProperty_EndError : fbStatus + Resources.EventProperty_Error;
                filterConfigPath = m_ErrorStatesStatusGroup;
                filterIcon = FilterIcon.ErrorStatesLeaf;
            }
            else
            {
                filterConfigPath = m_NormalStatesStatusGroup;
                filterIcon = FilterIcon.Default;
            }

            filterConfigPath = m_EventFilters.CreateFilterPath(filterConfigPath, fbStatus);
            CreateFilterConfig(filterConfigPath, false, filterIcon, string.Empty);

            return fbStatus;
        }

        /// <summary>
        /// The flag counts as set only when the value equals bool.TrueString exactly ("True"); the
        /// comparison is case-sensitive and ordinal.
        /// </summary>
        private bool IsEventAborted(IEnumerable<ITODiagnosticsFBParameter> outputParameters)
        {
            return outputParameters.Any(para => para.Name.Equals("CommandAborted") && para.Value.Equals(bool.TrueString));
        }

        private bool HasEventError(IEnumerable<ITODiagnosticsFBParameter> outputParameters)
        {
            return outputParameters.Any(para => para.Name.Equals("Error") && para.Value.Equals(bool.TrueString));
        }

        /// <summary>
        /// Builds the bold, expanded meta-information container and attaches it to the event. The
        /// order of the rows is the order shown in the view.
        /// </summary>
        private EventPropertyContainer AddEventContainer(TODiagnosticsEntryType entryType, Event evt)
        {
            var container = new EventPropertyContainer(Resources.EventProperty_MetaInformation, "")
            {
                Style =
                {
                    Bold = true,
                    DefaultExpanded = true
                }
            };

            container.AddProperty(EventTextProperty.CreateTextProperty(GetEntryPropertyName(entryType), evt.EventName));

            if (!string.IsNullOrEmpty(evt.Object))
            {
                // A null ObjectType gives the bare name; an empty type still adds " ()", as in
                // "Axis1 ()".
                string technologyObject = (evt.ObjectType != null) ? evt.Object + " (" + evt.ObjectType + ")" : evt.Object;
                container.AddProperty(EventTextProperty.CreateTextProperty(Resources.EventProperty_TechnologyObject, technologyObject));

                // Rows for TO and group appear only when the event names an object.
                if ((entryType == TODiagnosticsEntryType.EntryTypeFB && m_HasMotionFbGroup) || !string.IsNullOrEmpty(evt.Group))
                {
                    container.AddProperty(EventTextProperty.CreateTextProperty(Resources.EventProperty_Group, evt.Group));
                }
            }

            container.AddProperty(EventTextProperty.CreateTextProperty(Resources.EventProperty_TypeOfEvent, evt.EventType));
            container.AddProperty(EventTextProperty.CreateTextProperty(Resources.EventProperty_Status, evt.Status));
            container.AddProperty(new EventDateTimeProperty(Resources.EventProperty_Timestamp, evt.Timestamp));

            evt.AddProperty(container);

            return container;
        }

        /// <summary>
        /// Adds a Reference section with the location link, the call structure and the instance
        /// link. GetReferences always returns a list, and a stack of null gives an empty call
        /// structure.
        /// </summary>
        private void AddReferenceContainer(EventPropertyContainer eventPropertyContainer, ITODiagnosticsFBEntry fBEntry)
        {
            IList<KeyValuePair<string, ObjectLinkData>> referencesResult = GetReferences(fBEntry, out string locationValue,
                out ObjectLinkData locationLinkData);

            if (referencesResult != null)
            {
                var referenceContainer = new EventPropertyContainer(Resources.EventProperty_Reference, "")
                {
                    Style =
                    {
                        Bold = true,
                        DefaultExpanded = true
                    }
                };

                if (!string.IsNullOrWhiteSpace(locationValue))
                {
                    referenceContainer.AddProperty(new EventLinkProperty(Resources.EventProperty_Location, locationValue, locationLinkData));
                }

                var callStructure = new EventLinkListProperty(Resources.EventProperty_CallStructure)
                {
                    Style = { DefaultExpanded = false }
                };

                // Walks the references backwards, so the call structure lists the last stack
                // element first and the location element last.
                for (int index = referencesResult.Count - 1; index >= 0; --index)
                {
                    var (key, value) = referencesResult[index];

                    callStructure.AddProperty(new EventLinkProperty(string.Empty, key, value));
                }

                referenceContainer.AddProperty(callStructure);
                referenceContainer.AddProperty(CreateInstanceLinkProperty(fBEntry));

                eventPropertyContainer.AddProperty(referenceContainer);
            }
        }

        /// <summary>
        /// Builds the instance link. The DB name is split at its first dot into the object name and
        /// a suffix, for example "Axis1_DB.Sub.X" gives "Axis1_DB" and ".Sub.X". The link arguments
        /// carry the member id so the target can be resolved. With no instance data, an empty link
        /// property is returned so the row is still shown.
        /// </summary>
        private EventLinkProperty CreateInstanceLinkProperty(ITODiagnosticsFBEntry fBEntry)
        {
            IDBInstanceData dbInstanceData = fBEntry.DBInstanceData;

            if (dbInstanceData == null)
            {
                return new EventLinkProperty(Resources.EventProperty_Instance, string.Empty, null);
            }

            int suffixStartEndIndex = dbInstanceData.Name.IndexOf('.');
            string objectName = dbInstanceData.Name;
            var suffix = string.Empty;
            if (suffixStartEndIndex >= 0)
            {
                objectName = dbInstanceData.Name.Substring(0, suffixStartEndIndex);
                suffix = dbInstanceData.Name.Substring(suffixStartEndIndex);
            }

            var instanceLinkData = new ObjectLinkData {
                ObjectId = dbInstanceData.BlockId,
                ObjectName = objectName,
                Suffix = suffix
            };
            instanceLinkData.Arguments.Add("ToInterface", true);
            instanceLinkData.Arguments.Add("MemberID", dbInstanceData.MemberID);
            instanceLinkData.Arguments.Add("Column", "Name");

            return new EventLinkProperty(Resources.EventProperty_Instance, dbInstanceData.Name, instanceLinkData);
        }

        /// <summary>
        /// Converts the entry's call stack into named links and skips stack elements with empty
        /// names. The first remaining element becomes the location and is the only one whose
        /// reference structure is added to the reference filter tree. Without any named element,
        /// the location stays empty with a blank link.
        /// </summary>
        private IList<KeyValuePair<string, ObjectLinkData>> GetReferences(ITODiagnosticsFBEntry fBEntry, out string locationValue,
            out ObjectLinkData locationLinkData)
        {
            IList<KeyValuePair<string, ObjectLinkData>> references = new List<KeyValuePair<string, ObjectLinkData>>();
            locationValue = string.Empty;
            locationLinkData = new ObjectLinkData();

            bool isFirstStackElement = true;

            if (fBEntry.Stack == null)
            {
                return references;
            }

            foreach (var stackElement in fBEntry.Stack.Where(el => !string.IsNullOrEmpty(el.Name)))
            {
                var objectLinkData = new ObjectLinkData
                {
                    Disabled = false,
                    Visible = true,
                    ObjectName = stackElement.Name,
                    ObjectId = stackElement.BlockId,
                    ObjectType = GeObjectType(stackElement),
                    Arguments = new NameObjectCollection {
                        { "NetId", stackElement.UnitRefId },
                        { "UId", stackElement.UId }
                    }
                };

                var referenceObject = new KeyValuePair<string, ObjectLinkData>(stackElement.Name, objectLinkData);

                if (isFirstStackElement)
                {
                    isFirstStackElement = false;
                    locationValue = stackElement.Name;
                    locationLinkData = objectLinkData;
                    HandleDataStructure(stackElement.ReferenceStructure, GetFilterIcon(objectLinkData.ObjectType.ToString()), FilterIcon.Structure, m_EventFilters.ReferenceFilterRoot);
                }

                // Skips an entry equal to one already in the list, as decided by KeyValuePair
                // equality on name and link data.
                if (!references.Contains(referenceObject))
                {
                    references.Add(referenceObject);
                }
            }

            return references;
        }

        /// <summary>
        /// Maps the stack element's block type to the link target type; unlisted block types give
        /// ObjectType.None, which GetFilterIcon turns into the default icon.
        /// </summary>
        private ObjectType GeObjectType(IUIStackElement stackElement)
        {
            switch (stackElement.BlockTypeElement)
            {
                case BlockType.UDTVar:
                    return ObjectType.DataType;
                case BlockType.PA:
                    return ObjectType.Function;
                case BlockType.GenericVar:
                    return ObjectType.GlobalVariable;
                default:
                    return ObjectType.None;
            }
        }

        /// <summary>
        /// Builds one bold, expanded container of parameter rows. ErrorId becomes a help link,
        /// types found in s_TypeCodeMap become numeric rows with units, and everything else becomes
        /// text. The blockName argument is used only for the unit lookup.
        /// </summary>
        private EventPropertyContainer GetParametersPropertyContainer(string blockName, string parameterName, IEnumerable<ITODiagnosticsFBParameter> parameters)
        {
            var eventPropertyContainer = new EventPropertyContainer(parameterName, "")
            {
                Style =
                {
                    Bold = true,
                    DefaultExpanded = true
                }
            };

            foreach (var parameter in parameters)
            {
                if (parameter.Name.Equals("ErrorId"))
                {
                    eventPropertyContainer.AddProperty(CreateErrorEventLinkProperty(parameter));
                    continue;
                }

                if (s_TypeCodeMap.TryGetValue(parameter.DataType, out var typeInfo))
                {
                    var unit = GetUnit(blockName, parameter.Name);
                    // An "Array" type is split into one numbered row per element; a scalar is
                    // parsed once here with the type's parser.
                    eventPropertyContainer.AddProperty(parameter.DataType.EndsWith("Array")
                        ? CreateEventNumberPropertyArray(parameter, typeInfo.TypeCode, typeInfo.ParseCallback, unit)
                        : CreateEventNumberProperty(parameter, typeInfo.ParseCallback(parameter.Value), typeInfo.TypeCode, unit));
                }
                else
                {
                    eventPropertyContainer.AddProperty(CreateEventTextProperty(parameter.Name, parameter.Value, parameter.Changed));
                }
            }
            return eventPropertyContainer;
        }

        /// <summary>
        /// Shows the decimal ErrorId value in hex with a "16#" prefix and links it to alarm help.
        /// For example "32785" is 0x8011, which gives "16#8011"; SelectErrorHelpId finds the range
        /// 0x8010 to 0x801F for it and returns "160002". A value of "0" is shown as the text "16#0"
        /// with no link.
        /// </summary>
        private EventPropertyBase CreateErrorEventLinkProperty(ITODiagnosticsFBParameter parameter)
        {
            var errorHexValue = $"16#{Convert.ToInt32(parameter.Value):X}";

            if (parameter.Value.Equals("0"))
            {
                return CreateEventTextProperty(parameter.Name, errorHexValue, parameter.Changed);
            }
            string errorHelpId = SelectErrorHelpId(errorHexValue);
            var eventLinkProperty = new EventLinkProperty(parameter.Name, errorHexValue, new HelpLinkData {ContextId = errorHelpId, ShortHelpFileName = s_AlarmShortHelpFileName});
            eventLinkProperty.Style.Highlighted = parameter.Changed;
            return eventLinkProperty;
        }

        /// <summary>
        /// Parses the hex digits after "16#" and returns the help id of the inclusive range that
        /// holds the value. When nothing matches, FirstOrDefault returns a default pair with a null
        /// Value, which ends in an empty string here. Input without the prefix or with non-hex
        /// digits gives an empty string as well.
        /// </summary>
        private string SelectErrorHelpId(string errorId)
        {
            if (!string.IsNullOrEmpty(errorId) && errorId.StartsWith("16#", StringComparison.OrdinalIgnoreCase) &&
                int.TryParse(errorId.Substring(3), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int errorValue))
            {
                string errorHelpId = s_ErrorRanges.FirstOrDefault(range => errorValue >= range.Key.From && errorValue <= range.Key.To).Value;

                if (!errorHelpId.IsNullOrEmpty())
                {
                    return errorHelpId;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Splits the raw value on ';' and adds one numeric row per element, named from 1, for
        /// example "Pos[1]" and "Pos[2]" for "1.5;2.0". Every element shares the parameter's unit
        /// and changed highlight, and the default-value flag is not passed here.
        /// </summary>
        private EventPropertyBase CreateEventNumberPropertyArray(ITODiagnosticsFBParameter parameter, TypeCode typeCode, Func<string, ValueUnion> parseCallback, string unit)
        {
            var eventPropertyContainer = new EventPropertyContainer(parameter.Name, "");
            string[] arrayValues = parameter.Value.Split(';');
            for (var i = 0; i < arrayValues.Length; i++)
            {
                var valueUnion = parseCallback(arrayValues[i]);
                var eventNumberProperty = new EventNumberProperty($"{parameter.Name}[{i + 1}]", valueUnion, typeCode, unit)
                {
                    Style =
                    {
                        Highlighted = parameter.Changed
                    }
                };
                eventPropertyContainer.AddProperty(eventNumberProperty);
            }

            return eventPropertyContainer;
        }

        /// <summary>
        /// A single numeric row that, unlike the array rows, passes the default-value flag.
        /// </summary>
        private EventPropertyBase CreateEventNumberProperty(ITODiagnosticsFBParameter parameter, ValueUnion value, TypeCode typeCode, string unit)
        {
            var eventNumberProperty = new EventNumberProperty(parameter.Name, value, typeCode, unit, parameter.IsDefaultValue);
            eventNumberProperty.Style.Highlighted = parameter.Changed;

            return eventNumberProperty;
        }

        /// <summary>
        /// A null name becomes an empty label; the value is passed through unchanged.
        /// </summary>
        private EventPropertyBase CreateEventTextProperty(string name, string value, bool highlighted)
        {
            var textProperty = EventTextProperty.CreateTextProperty(name ?? "", value);
            textProperty.Style.Highlighted = highlighted;

            return textProperty;
        }

        /// <summary>
        /// Finds the unit of blockName.parameterName through two caches. The DB found by name is
        /// cached per block name, even when none is found, and the unit is cached per quoted name
        /// such as "\"Axis1\".Velocity". A block that is missing gives an empty unit without asking
        /// the unit provider.
        /// </summary>
        private string GetUnit(string blockName, string parameterName)
        {
            if (!m_BlockObjectCache.TryGetValue(blockName, out ICoreObject blockObject))
            {
                blockObject = m_BlockService.FindBlockByName(m_DeviceCoreObject, BlockClass.DB, blockName);
                m_BlockObjectCache[blockName] = blockObject;
            }

            if (blockObject == null)
            {
                return string.Empty;
            }

            string completeParameterName = $"\"{blockName}\".{parameterName}";

            if (!m_UnitCache.TryGetValue(completeParameterName, out string unit))
            {
                unit = m_DeviceUnitProvider.GetUnit(blockObject, completeParameterName);
                m_UnitCache[completeParameterName] = unit;
            }

            return unit;
        }

        /// <summary>
        /// Walks a linked structure from root to leaf and adds each node's name to the path one
        /// level at a time. Nodes with a child become group nodes with groupIcon, and the last node
        /// becomes a leaf with leafIcon. For example A→B→C under root R creates R/A and R/A/B as
        /// groups and R/A/B/C as a leaf, each with its node's description.
        /// </summary>
        private void HandleDataStructure(ITODiagnosticsDataStructure dataStructure, FilterIcon leafIcon, FilterIcon groupIcon, string path)
        {
            while (dataStructure != null)
            {
                var data = dataStructure.Data;

                // The child is read before the node is registered, because whether this node is a
                // group depends on whether a child exists.
                dataStructure = dataStructure.Child;
                bool isGroup = dataStructure != null;

                FilterIcon filterIcon = isGroup ? groupIcon : leafIcon;

                path = m_EventFilters.CreateFilterPath(path, data.Name);
                CreateFilterConfig(path, isGroup, filterIcon, data.Description);
            }
        }

        /// <summary>
        /// Adds a group node for each predefined path only when at least one filter was already
        /// created below it, so empty groups are not shown.
        /// </summary>
        private void CreatePredefinedGroups()
        {
            CreateGroupIfChildExists(m_AlarmStatusGroup, FilterIcon.AlarmsStatusLeaf);
            CreateGroupIfChildExists(m_ErrorStatesStatusGroup, FilterIcon.ErrorStatesLeaf);
            CreateGroupIfChildExists(m_NormalStatesStatusGroup, FilterIcon.Default);
            CreateGroupIfChildExists(m_AlarmEventGroup, FilterIcon.AlarmsEvent);
            CreateGroupIfChildExists(m_McFatalAlarmEventGroup, FilterIcon.AlarmsEvent);
            CreateGroupIfChildExists(m_McAlarmEventGroup, FilterIcon.AlarmsEvent);
            CreateGroupIfChildExists(m_McWarningEventGroup, FilterIcon.AlarmsEvent);
            CreateGroupIfChildExists(m_ProgramAlarmEventGroup, FilterIcon.AlarmsEvent);
        }

        /// <summary>
        /// A prefix test on the path string; it also matches a config at the path itself or a
        /// sibling path that starts with the same text.
        /// </summary>
        private void CreateGroupIfChildExists(string path, FilterIcon filterIcon)
        {
            if (m_FilterConfigs.Keys.Any(p => p.StartsWith(path)))
            {
                CreateFilterConfig(path, true, filterIcon, string.Empty);
            }
        }

        /// <summary>
        /// Adds or replaces the config at a path. When the path exists, the new description is
        /// appended after the separator unless the old text already contains it, so repeated texts
        /// are stored once. An empty description is always contained, so it never appends anything.
        /// The group flag and icon from the latest call overwrite the earlier ones.
        /// </summary>
        private void CreateFilterConfig(string path, bool isGroup, FilterIcon filterIcon, string description)
        {
            if (m_FilterConfigs.TryGetValue(path, out FilterConfig foundFilterConfig))
            {
                if (!foundFilterConfig.Description.Contains(description))
                {
                    description = foundFilterConfig.Description + s_DescriptionSeparator + description;
                }
            }

            m_FilterConfigs[path] = new FilterConfig(path, isGroup, filterIcon, description);
        }

        /// <summary>
        /// Joins the names of the leading Instance-type nodes with "&gt;" and stops at the first
        /// node of another type. Blank names are skipped but the walk goes on, so A→(blank)→B gives
        /// "A&gt;B". A root that is not an Instance gives an empty string.
        /// </summary>
        private string GetToGroup(ITODiagnosticsDataStructure toStructure)
        {
            if (toStructure != null && toStructure.Data.DataType == TODiagnosticsStructureType.Instance)
            {
                var groups = new List<string>();
                while (toStructure != null && toStructure.Data.DataType == TODiagnosticsStructureType.Instance)
                {
                    var groupName = toStructure.Data.Name;
                    toStructure = toStructure.Child;

                    if (string.IsNullOrWhiteSpace(groupName))
                    {
                        continue;
                    }

                    groups.Add(groupName);
                }

                return string.Join(">", groups);
            }
            return string.Empty;
        }

        /// <summary>
        /// Unknown or other alarm types fall back to the general alarm event group, which is also
        /// the parent of the four specific groups.
        /// </summary>
        private string GetAlarmGroup(ITODiagnosticsAlarmEntry alarmEntry)
        {
            if (alarmEntry.AlarmType == "MC Fatal Alarm")
            {
                return m_McFatalAlarmEventGroup;
            }
            else if (alarmEntry.AlarmType == "MC Alarm")
            {
                return m_McAlarmEventGroup;
            }
            else if (alarmEntry.AlarmType == "MC Warning")
            {
                return m_McWarningEventGroup;
            }
            else if (alarmEntry.AlarmType == "Program alarm")
            {
                return m_ProgramAlarmEventGroup;
            }
            return m_AlarmEventGroup;
        }

        /// <summary>
        /// Returns the localized alarm type label; types not in s_AlarmTypes give an empty event
        /// type.
        /// </summary>
        private string GetAlarmType(ITODiagnosticsAlarmEntry alarmEntry)
        {
            if (!s_AlarmTypes.TryGetValue(alarmEntry.AlarmType, out var alarmType))
            {
                return string.Empty;
            }

            return alarmType.ToString(CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Builds the group paths under the status and event roots from localized names. The four
        /// alarm-type groups are nested under the general alarm event group, so their configs also
        /// satisfy its child test in CreatePredefinedGroups.
        /// </summary>
        private void CreateFilterGroupPaths()
        {
            m_AlarmStatusGroup = m_EventFilters.CreateFilterPath(m_EventFilters.StatusFilterRoot, Resources.EventFilters_AlarmsStatusGroup);
            m_ErrorStatesStatusGroup = m_EventFilters.CreateFilterPath(m_EventFilters.StatusFilterRoot, Resources.EventFilters_ErrorStatesStatusGroup);
            m_NormalStatesStatusGroup = m_EventFilters.CreateFilterPath(m_EventFilters.StatusFilterRoot, Resources.EventFilters_NormalStatusGroup);
            m_AlarmEventGroup = m_EventFilters.CreateFilterPath(m_EventFilters.EventFilterRoot, Resources.EventFilters_AlarmsEventGroup);
            m_McFatalAlarmEventGroup = m_EventFilters.CreateFilterPath(m_AlarmEventGroup, Resources.EventFilters_McFatalAlarmEventGroup);
            m_McAlarmEventGroup = m_EventFilters.CreateFilterPath(m_AlarmEventGroup, Resources.EventFilters_McAlarmEventGroup);
            m_McWarningEventGroup = m_EventFilters.CreateFilterPath(m_AlarmEventGroup, Resources.EventFilters_McWarningEventGroup);
            m_ProgramAlarmEventGroup = m_EventFilters.CreateFilterPath(m_AlarmEventGroup, Resources.EventFilters_ProgramAlarmEventGroup);
        }

        /// <summary>
        /// Chooses a filter icon from a type string: TO type names, ObjectType names such as
        /// "Function" from ToString, folder names and status words. Any other string, including an
        /// empty one, gives the default icon.
        /// </summary>
        private FilterIcon GetFilterIcon(string type)
        {
            switch (type)
            {
                case "TechnologicalParamFolder":
                case "TechnologicalParamFolder.Subfolder":
                case "ProgramBlocksFolder":
                case "ProgramBlocksFolder.Subfolder":
                case "SystemBlocksFolder":
                case "ProgramResourcesFolder":
                    return FilterIcon.FolderView;
                case "TO_PositioningAxis":
                    return FilterIcon.AxisSimple;
                case "TO_SynchronousAxis":
                    return FilterIcon.SynchronousAxisSimple;
                case "TO_SpeedAxis":
                    return FilterIcon.SpindleAxisSimple;
                case "TO_Cam":
                    return FilterIcon.Cam;
                case "TO_ExternalEncoder":
                    return FilterIcon.ExternalEncoder;
                case "TO_OutputCam":
                    return FilterIcon.OutputCam;
                case "TO_CamTrack":
                    return FilterIcon.CamTrack;
                case "TO_MeasuringInput":
                    return FilterIcon.MeasuringInput;
                case "TO_Cam_10k":
                    return FilterIcon.CamCircular;
                case "TO_Cam_6kSeg":
                    return FilterIcon.CamPolynomial;
                case "TO_Cam_600Seg":
                    return FilterIcon.CamCircularPolynomial;
                case "TO_Kinematics":
                    return FilterIcon.Kinematics;
                case "TO_LeadingAxisProxy":
                    return FilterIcon.LeadingAxisProxy;
                case "TO_Interpreter":
                    return FilterIcon.Interpreter;
                case "TO_InterpreterMapping":
                    return FilterIcon.InterpreterMapping;
                case "TO_InterpreterProgram":
                    return FilterIcon.InterpreterProgram;
                case "Warning":
                    return FilterIcon.AlarmsStatusLeaf;
                case "Error":
                    return FilterIcon.ErrorStatesLeaf;
                case "End":
                    return FilterIcon.NormalStates;
                case "ProgramUnitsFolder":
                    return FilterIcon.BE;
                case "ProgramUnit":
                    return FilterIcon.BL;
                case "FunctionBlock":
                    return FilterIcon.FB;
                case "Function":
                    return FilterIcon.FC;
                case "OrganizationBlock":
                    return FilterIcon.OB;
                default:
                    return FilterIcon.Default;
            }
        }
    }
}
