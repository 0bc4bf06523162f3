/*
 * Holds the string identifiers of commands and of their argument keys, so code can refer to a
 * command through a field instead of a literal. Most values are dotted names whose first segment
 * groups them, such as Common, Application, TechTrace or a service name. Nested static classes
 * hold the keys and values that belong together. Fields declared const are copied into each
 * referencing assembly at compile time, while static readonly fields are read at run time, so
 * changing a const value needs its dependents rebuilt.
 */
namespace Siemens.TechTrace.Editor.Common
{
	/// <summary>
	/// Every member is static, and nested classes are reached by qualified names such as
	/// Command.ShowViewCommand.CommandId.
	/// </summary>
	static class Command
	{
		/// <summary>
		/// Only HideSignal and ShowSignal carry the FormatView segment; MoveFormatSignal does not,
		/// so the exact strings must be used rather than inferred from a pattern.
		/// </summary>
		public static readonly string MoveFormatSignal = "TechTrace.MoveFormatSignal";
		public static readonly string HideSignal = "TechTrace.FormatView.HideSignal";
		public static readonly string ShowSignal = "TechTrace.FormatView.ShowSignal";

		// Common Commands
		public static readonly string SaveProject = "Common.SaveProject";
		/// <summary>
		/// These Common values have UI counterparts below with the same last segment under the
		/// Application prefix: this one is "Common.SaveProjectAs" while UISaveProjectAs is
		/// "Application.SaveProjectAs", so the two fields name different commands.
		/// </summary>
		public static readonly string SaveProjectAs = "Common.SaveProjectAs";
		public static readonly string CloseProject = "Common.CloseProject";
		public static readonly string NewProject = "Common.NewProject";
		public static readonly string OpenProject = "Common.OpenProject";
		/// <summary>
		/// The field name and its value differ: DeleteObject holds "Common.Delete", while the field
		/// Delete further down holds "Application.Delete".
		/// </summary>
		public static readonly string DeleteObject = "Common.Delete";
		public static readonly string SubPaste = "Common.SubPaste";
		public static readonly string Cut = "Common.Cut";
		public static readonly string Copy = "Common.Copy";
		public static readonly string Paste = "Common.Paste";
		public static readonly string Properties = "Common.Properties";
		public static readonly string SetProperty = "Common.SetProperty";

		// Application Commands
		public static readonly string ApplicationRename = "Application.Rename";
		public static readonly string ExitApplication = "Application.Exit";
		public static readonly string NewApplication = "Application.NewWindow";
		public static readonly string GotoNavigation = "Application.GotoNavigation";
		public static readonly string CloseEditor = "Application.CloseEditor";
		public static readonly string PreviousEditor = "Application.PreviousEditor";
		public static readonly string NextEditor = "Application.NextEditor";
		public static readonly string PreviousEditorPage = "Application.PreviousEditorPage";
		public static readonly string NextEditorPage = "Application.NextEditorPage";
		public static readonly string GetViewWorkingContextFromBLObject = "Application.GetViewWorkingContextFromBLObject";

		// ProjectNavigator Commands
		public static readonly string NavigatorRename = "ProjectNavigator.Rename";
		public static readonly string NavigatorOpenEditor = "ProjectNavigator.OpenEditor";

		// PE Application Commands
		public static readonly string UISaveProject = "Application.SaveProject";
		public static readonly string UISaveProjectAs = "Application.SaveProjectAs";
		public static readonly string UICloseProject = "Application.CloseProject";
		public static readonly string UINewProject = "Application.NewProject";
		public static readonly string UIOpenProject = "Application.OpenProject";
		/// <summary>
		/// UIShowProperties ends in ShowPropertiesDialog and differs from both Properties
		/// ("Common.Properties") and ShowProperties ("Application.ShowProperties").
		/// </summary>
		public static readonly string UIShowProperties = "Application.ShowPropertiesDialog";

		// PE UI Commands
		public static readonly string UISelectAll = "Application.SelectAll";

		/// <summary>
		/// Groups the show-view command ID, its argument key and two view ID values in one place.
		/// </summary>
		public static class ShowViewCommand
		{
			public static readonly string CommandId = "Application.ShowView";
			/// <summary>
			/// The key string is "EditorID", which differs from CommonArguments.ViewId ("ViewId"),
			/// so a lookup must use this exact spelling.
			/// </summary>
			public static readonly string ArgumentKey = "EditorID";
			private const string DummyArgumentKey = "ViewId";
			public static readonly string GlobalFeedbackView = "Global_Feedback";
			public static readonly string DiagnosticsView = "DiagnosticsViewID";
			
		}

		/// <summary>
		/// Printing IDs are split by prefix: the Application class holds the top-level print
		/// commands, and the Common class holds the matching subcommands, whose values end in Ex.
		/// </summary>
		public static class PePrintingCommandIds
		{
			public static class Application
			{
				public static readonly string PrintCommand = "Application.Print";
				public static readonly string PrintDirectCommand = "Application.PrintDirect";
				public static readonly string PrintPreviewCommand = "Application.PrintPreview";
			}

			public static class Common
			{
				public static readonly string PrintExSubCommand = "Common.PrintEx";
				public static readonly string PrintDirectExSubCommand = "Common.PrintDirectEx";
				public static readonly string PrintPreviewExSubCommand = "Common.PrintPreviewEx";
			}
		}

		/// <summary>
		/// Command ID to compile.
		/// </summary>
		public static readonly string Compile = "CompileService.Compile";

		/// <summary>
		/// Command ID to download.
		/// </summary>
		public static readonly string Download = "LoadService.Download";

		/// <summary>
		/// Command ID to the GoOnline subcommand of Online state machine
		/// </summary>
		public static readonly string GoOnline = "Application.GoOnline";

		/// <summary>
		/// Command ID to the GoOffline subcommand of Online state machine
		/// </summary>
		public static readonly string GoOffline = "OnlineService.GoOffline";

		/// <summary>
		/// Fixed PEFolder Command ID for creating the PEFolder.
		/// </summary>
		public static readonly string CreateFolder = "FolderService.CreateFolder";

		/// <summary>
		/// CreateCalcSignal sits under the FormatView segment; CreateCalcSignalBL further down is a
		/// separate string under SignalContainer.
		/// </summary>
		public static readonly string CreateCalcSignal = "TechTrace.FormatView.CreateCalcSignal";

		public static readonly string EditCalculatedSignal = "TechTrace.FormatView.EditCalculatedSignal";

		/// <summary>
		/// From here on many IDs are const rather than static readonly; a const can appear in
		/// switch cases and attribute arguments, but its value is compiled into every referencing
		/// assembly.
		/// </summary>
		public const string ToggleSignalFilter = "TechTrace.ToggleSignalFilter";

		/// <summary>
		/// The field says SetFirstVerticalCursor, but the value contains
		/// SetFirstEventVerticalCursor; the second cursor below follows the same scheme.
		/// </summary>
		public static readonly string SetFirstVerticalCursor = "TechTrace.Events.SetFirstEventVerticalCursor";

		public static readonly string SetSecondVerticalCursor = "TechTrace.Events.SetSecondEventVerticalCursor";

		public static readonly string SyncChartToVerticalCursors = "TechTrace.Events.SyncChartToVerticalCursors";

		/// <summary>
		/// Creation IDs come in pairs; the Ltt variants carry an Ltt segment in both the field name
		/// and the value.
		/// </summary>
		public const string CreateNewConfigurationObject = "TechTrace.CreateNewConfigurationObject";

		public const string CreateNewCombinedRecordObject = "TechTrace.CreateNewCombinedRecordObject";

		public const string SaveMeasurementAsRecord = "TechTrace.SaveMeasurementAsRecord";

		public const string CreateNewLttConfigurationObject = "TechTrace.CreateNewLttConfigurationObject";

		public const string CreateNewLttCombinedRecordObject = "TechTrace.CreateNewLttCombinedRecordObject";

		public static readonly string SetDisplayFormat = "TechTrace.FormatView.SetDisplayFormat";

		/// <summary>
		/// This value uses the Editor prefix instead of TechTrace, unlike the IDs around it.
		/// </summary>
		public static readonly string ToggleColumnVisibility = "Editor.FormatTable.ToggleColumnVisibility";

		public const string CreateSnapshot = "TechTrace.CreateSnapshot";

		public const string AddToCombinedRecord = "TechTrace.AddToCombinedRecord";

		/// <summary>
		/// The distributed-trace values put the action last, after a DistributedTrace or
		/// LttDistributedTrace segment.
		/// </summary>
		public const string CreateAndOpenDistributedTrace = "TechTrace.DistributedTrace.CreateAndOpen";

		public const string CreateAndOpenLttDistributedTrace = "TechTrace.LttDistributedTrace.CreateAndOpen";

		/// <summary>
		/// The four filter commands share the TechTrace.Filters prefix and differ only in their
		/// last segment.
		/// </summary>
		public const string ResetFilters = "TechTrace.Filters.ResetFilters";

		public const string SaveFilters = "TechTrace.Filters.SaveFilters";

		public const string UndoFilters = "TechTrace.Filters.UndoFilters";

		public const string RedoFilters = "TechTrace.Filters.RedoFilters";

		public const string ExportTraceRecord = "TechTrace.ExportTraceRecord";

		public const string ExportTraceConfiguration = "TechTrace.ExportTraceConfiguration";

		public const string ImportTraceConfiguration = "TechTrace.ImportTraceConfiguration";

		public const string ImportTraceRecord = "TechTrace.ImportTraceRecord";

		public const string ImportLttConfiguration = "TechTrace.ImportLttConfiguration";

		public const string ImportLttRecord = "TechTrace.ImportLttRecord";

		public const string ExportLttRecord = "TechTrace.ExportLttRecord";

		public const string DeleteLttFiles = "TechTrace.DeleteLttFiles";

		public const string ConvertLttCsvData = "TechTrace.ConvertLttCsvData";

		public const string ImportTraceCombinedRecord = "TechTrace.ImportTraceCombinedRecord";

		public const string ExportTraceCombinedRecord = "TechTrace.ExportTraceCombinedRecord";

		/// <summary>
		/// The field name and value differ: the value ends in ChartView.ReactivateMode.
		/// </summary>
		public const string CommandChartJobActivate="TechTrace.ChartView.ReactivateMode";

		public static readonly string ToggleSelectedSignals = "TechTrace.FormatView.ToggleSelectedSignals";

		public const string SaveSignalContainer = "TechTrace.SignalContainer.SaveSignalContainer";

		public const string MoveSignal = "TechTrace.SignalContainer.MoveSignal";

		public const string CreateCalcSignalBL = "TechTrace.SignalContainer.CreateCalcSignal";

		/// <summary>
		/// CopyCalcSignalBL and DeleteCalcSignal both use the SignalContainer segment, although
		/// DeleteCalcSignal has no BL suffix in its field name.
		/// </summary>
		public const string CopyCalcSignalBL = "TechTrace.SignalContainer.CopyCalcSignal";

		public const string DeleteCalcSignal = "TechTrace.SignalContainer.DeleteCalcSignal";

		/// <summary>
		/// The field name begins with SignalSelection, while the value sits under
		/// TechTrace.CombinedRecord.
		/// </summary>
		public const string SignalSelectionSignalsSetIsSelectable = "TechTrace.CombinedRecord.SignalsSetIsSelectable";

		public const string TechTraceCommonPaste = "TechTrace.CommonPaste";

		public const string TechTraceCommonDrag = "TechTrace.CommonDrag";

		public const string PasteLttRecord = "TechTrace.PasteLttRecord";

		/// <summary>
		/// These Create IDs have no New or Object parts, so CreateCombinedRecord
		/// ("TechTrace.CreateCombinedRecord") is a different string from
		/// CreateNewCombinedRecordObject.
		/// </summary>
		public const string CreateConfiguration = "TechTrace.CreateConfiguration";

		public const string CreateJob = "TechTrace.CreateJob";

		public const string CreateMeasurement = "TechTrace.CreateMeasurement";

		public const string CreateMeasurements = "TechTrace.CreateMeasurements";

		public const string CreateRecord = "TechTrace.CreateRecord";

		public const string CreateCombinedRecord = "TechTrace.CreateCombinedRecord";

		public const string CreateCombinedRecordFromRecords = "TechTrace.CreateCombinedRecordFromRecords";

		public const string CreateCombinedRecordFromMeasurements = "TechTrace.CreateCombinedRecordFromMeasurements";

		public const string CreateLttConfiguration = "TechTrace.CreateLttConfiguration";

		public const string CreateLttJob = "TechTrace.CreateLttJob";

		public const string CreateLttRecord = "TechTrace.CreateLttRecord";

		public const string CopyLttRecord = "TechTrace.CopyLttRecord";

		public const string MoveLttRecord = "TechTrace.MoveLttRecord";

		public const string CreateLttCombinedRecord = "TechTrace.CreateLttCombinedRecord";
		/// <summary>
		/// The last IDs return to the Application prefix; Delete and NavigationDelete are separate
		/// strings, and neither equals DeleteObject ("Common.Delete").
		/// </summary>
		public const string EditObject = "Application.EditObject";
		public const string Delete = "Application.Delete";
		public const string NavigationDelete = "Application.NavigationDelete";
		public const string NavigateToSearchHit = "Application.SearchReplace.NavigateToSearchHit";
		public const string ShowProperties = "Application.ShowProperties";

		/// <summary>
		/// Each argument-key class groups plain string keys, so two classes may share a value:
		/// MoveSignalCommandArgument.Signal and DeleteCalcSignalCommandArgument.Signals both hold
		/// "Signal".
		/// </summary>
		public static class MoveSignalCommandArgument
		{
			public static readonly string Signal = "Signal";
			public static readonly string Index = "Index";
		}

		public static class CreateSignalArgument
		{
			public static readonly string TargetCollection = "TargetCollection";
			/// <summary>
			/// This key is lower-case "index", while the Index keys of MoveSignalCommandArgument
			/// and CreateCalcSignalCommandArgument are "Index"; a case-sensitive lookup treats them
			/// as different keys.
			/// </summary>
			public static readonly string Index = "index";
		}

		public static class DeleteSignalArgument
		{
			/// <summary>
			/// TargetCollection holds the same value here as in CreateSignalArgument.
			/// </summary>
			public static readonly string TargetCollection = "TargetCollection";
			public static readonly string TargetObject = "TargetObject";
		}

		public static class CreateCalcSignalCommandArgument
		{
			public static readonly string Index = "Index";
			public static readonly string CalculatedSignalData = "CalculatedSignalData";
		}

		public static class DeleteCalcSignalCommandArgument
		{
			/// <summary>
			/// The field name is plural, but the value is the singular "Signal".
			/// </summary>
			public static readonly string Signals = "Signal";
		}

		public static class ToggleColumnVisibilityCommandArgument
		{
			public static readonly string Column = "Column";
			public static readonly string ColumnArray = "ColumnArray";
		}

		public static class SetPropertyArgument
		{
			public static readonly string Name = "Name";
			public static readonly string Value = "Value";
			public static readonly string PropertyAdapter = "PropertyAdapter";
		}

		public static class GotoNavigationArgument
		{
			public static readonly string GotoNavigation = "GotoNavigation";
		}

		public static class CommonArguments
		{
			public static readonly string ViewId = "ViewId";
		}

		/// <summary>
		/// The DataSheetView IDs share the TechTrace.DataSheetView prefix; the two toggles differ
		/// only in their last segment.
		/// </summary>
		public static readonly string DataSheetViewToggleExpandAll = "TechTrace.DataSheetView.ToggleExpandAll";

		public static readonly string DataSheetViewToggleExpandSelected = "TechTrace.DataSheetView.ToggleExpandSelected";

		public static readonly string DataSheetViewOpenHelp = "TechTrace.DataSheetView.OpenHelp";

		public static readonly string DataSheetViewOpenAlarmDisplay = "TechTrace.DataSheetView.OpenAlarmDisplay";
	}
}
