/*
 * Collects the string keys, identifiers, settings paths, layout numbers and colors used across the
 * safety UI, grouped by area into nested static classes. Most entries are const, so their values
 * are copied into the using code at compile time. The static readonly entries (colors, OB type
 * names, help topics and the failsafe leaf editor key) are read at run time instead. Several
 * values repeat across groups, such as "Status" and "Timestamp", so changing one group's entry
 * leaves the matching entry in another group as it was.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace Siemens.Welrator.Safety.UI
{
	[ExcludeFromCodeCoverage]
	internal static class Constant
	{
		public static class Alias
		{
			public const string HwcnProtectionLeaf = "ProtectionLevel";
		}

		/// <summary>
		/// Each value here spells its own member name, so renaming a member leaves the key
		/// unchanged unless the string is edited too.
		/// </summary>
		public static class Arguments
		{
			public const string RequiresInputValidation = "RequiresInputValidation";

			public const string ControllerTarget = "ControllerTarget";

			public const string Value = "Value";

			public const string NewPassword = "NewPassword";

			public const string CurrentPassword = "CurrentPassword";

			public const string RuntimegroupInfo = "RuntimegroupInfo";

			public const string DetailInfo = "DetailInfo";

			public const string CallingBlock = "CallingBlock";

			public const string MainSafetyBlock = "MainSafetyBlock";

			public const string CycleTime = "CycleTime";

			public const string MaxCycleTime = "MaxCycleTime";

			public const string AccessRights = "AccessRights";

			public const string RuntimegroupInfoObject = "RuntimegroupInfoObject";

			public const string CompileGroups = "CompileGroups";
		}

		/// <summary>
		/// Most entries are an interface's full name followed by a property name, as in the
		/// MaxCycleTime entry, which is a different string from Arguments.MaxCycleTime.
		/// RuntimegroupName and Name hold the same string, so both select the same attribute.
		/// OrderNumber is the only unqualified entry.
		/// </summary>
		public static class Attributes
		{
			public const string MaxCycleTime = "Siemens.Welrator.Safety.Model.IRuntimegroupInfo.MaxCycleTime";

			public const string SafetyModeCanBeDisabled = "Siemens.Welrator.Safety.Model.IFailsafeProgramSettings.SafetyModeCanBeDisabled";

			public const string ActivateFChangelog = "Siemens.Welrator.Safety.Model.IFailsafeProgramSettings.ActivateFChangelog";

			/// <summary>
			/// These three name IFailsafeProgramSettingsExpando as their interface, unlike the
			/// IFailsafeProgramSettings entries above them.
			/// </summary>
			public const string ConsistentUploadEnabled = "Siemens.Welrator.Safety.Model.IFailsafeProgramSettingsExpando.ConsistentUploadEnabled";

			public const string VariableCommunicationEnabled = "Siemens.Welrator.Safety.Model.IFailsafeProgramSettingsExpando.VariableCommunicationEnabled";

			public const string CreationOfDriverIdbWithoutPrefixEnabled = "Siemens.Welrator.Safety.Model.IFailsafeProgramSettingsExpando.CreationOfDriverIdbWithoutPrefixEnabled";

			public const string RuntimegroupName = "Siemens.Automation.ObjectFrame.ICoreAttributes.Name";

			public const string AutomaticOrManual = "Siemens.Welrator.Safety.Model.IFailsafeProgramSettings.AutomaticOrManual";

			public const string FastCommissioningCompileKind = "Siemens.Welrator.Safety.Model.IFailsafeProgramSettings.FastCommissioningCompileKind";

			public const string Name = "Siemens.Automation.ObjectFrame.ICoreAttributes.Name";

			public const string OrderNumber = "OrderNumber";
		}

		/// <summary>
		/// Because these are const, any condition on GraphicsContainerBorder and every use of the
		/// two numbers is fixed at compile time.
		/// </summary>
		public static class Behavior
		{
			public const bool GraphicsContainerBorder = false;

			public const int ToolTipWidth = 0;

			public const int RuntimegroupMaximumCount = 2;
		}

		/// <summary>
		/// Column keys for the block table plus the grid's Name, which is a dotted identifier.
		/// Status, UsedAndCompiled and Timestamp share their values with UdtGrid, and the two
		/// signature keys share theirs with SignatureGrid.
		/// </summary>
		public static class BlockGrid
		{
			public const string Description = "Description";

			public const string Status = "Status";

			public const string UsedAndCompiled = "UsedAndCompiled";

			public const string FunctionInFProgram = "FunctionInFProgram";

			public const string OfflineSignature = "OfflineSignature";

			public const string Timestamp = "Timestamp";

			public const string OnlineSignature = "OnlineSignature";

			public const string Name = "Siemens.Welrator.Safety.UI.BlockTable";

			public const string BlockIcon = "BlockIcon";
		}

		/// <summary>
		/// These must be static readonly because Color cannot be const. FromArgb with three
		/// arguments gives opaque colors, and each entry has equal channels, so all are grays: from
		/// NumericText at 0 (black) through DarkGray 178, Maingroup 204, Subgroup 215 and Leaf 234
		/// to TreeView 240.
		/// </summary>
		public static class ThemeColor
		{
			public static readonly Color Leaf = Color.FromArgb(234, 234, 234);

			public static readonly Color Maingroup = Color.FromArgb(204, 204, 204);

			public static readonly Color Subgroup = Color.FromArgb(215, 215, 215);

			public static readonly Color TreeView = Color.FromArgb(240, 240, 240);

			public static readonly Color NumericText = Color.FromArgb(0, 0, 0);

			public static readonly Color DarkGray = Color.FromArgb(178, 178, 178);
		}

		/// <summary>
		/// The prefix, S7FP or Application, is part of each identifier string. CompileEx and
		/// DownloadEx are separate identifiers from Compile and Download.
		/// </summary>
		public static class Commands
		{
			public const string OpenSAE = "S7FP.OpenSAE";

			public const string EditObject = "Application.EditObject";

			public const string Compile = "Application.Compile";

			public const string CompileEx = "Application.CompileEx";

			public const string Download = "Application.Download";

			public const string DownloadEx = "Application.DownloadEx";

			public const string Delete = "Application.Delete";

			public const string LogingProcess = "S7FP.LogingProcess";

			public const string GoToProtection = "S7FP.GoToProtection";
		}

		/// <summary>
		/// ScrollToGridItem is the only entry with a "DomainGrid." prefix. SetSelectionTrue holds
		/// the text "True", not a bool, and the two Search values differ only by "Not".
		/// </summary>
		public static class DomainGrid
		{
			public const string SetCurrentCell = "SetCurrentCell";

			public const string ScrollToGridItem = "DomainGrid.ScrollToGridItem";

			public const string GridItem = "GridItem";

			public const string GridColumn = "GridColumn";

			public const string SetSelection = "SetSelection";

			public const string SetSelectionTrue = "True";

			public const string BeginUpdate = "BeginUpdate";

			public const string EndUpdate = "EndUpdate";

			public const string SearchDoCreateChilds = "DoCreateChilds";

			public const string SearchDoNotCreateChilds = "DoNotCreateChilds";
		}

		/// <summary>
		/// static readonly, not const, so these strings are read at run time. The two type names
		/// differ only in the segment just before ".Safety".
		/// </summary>
		public static class FobTypes
		{
			public static readonly string CyclicInterrupt = "Siemens.Welrator.Lang.Model.Blocks.CodeBlockData.OB.CyclicInterrupt.Safety";

			public static readonly string ProgramCycle = "Siemens.Welrator.Lang.Model.Blocks.CodeBlockData.OB.ProgramCycle.Safety";
		}

		/// <summary>
		/// DeleteUdt and DeleteObject hold "DeleteFailsafeUdt" and "DeleteFailsafeObject", and
		/// ServiceId holds "FeedbackFailsafeUI". Each of the remaining entries equals its member
		/// name, so search by value when tracing one of these three.
		/// </summary>
		public static class Feedback
		{
			public const string ServiceId = "FeedbackFailsafeUI";

			public const string DeleteFailsafeRuntimegroup = "DeleteFailsafeRuntimegroup";

			public const string DeleteFailsafeBlock = "DeleteFailsafeBlock";

			public const string DeleteFolder = "DeleteFolder";

			public const string DeleteUdt = "DeleteFailsafeUdt";

			public const string DeleteObject = "DeleteFailsafeObject";

			public const string ConfirmDeactivateSafetyMode = "ConfirmDeactivateSafetyMode";

			public const string ConfirmDeactivateSafetyModeWithTimeout = "ConfirmDeactivateSafetyModeWithTimeout";

			public const string ConfirmRestartTimerDeactivatedSafetyMode = "ConfirmRestartTimerDeactivatedSafetyMode";

			public const string ConfirmOverrideDiagnosticsBlock = "ConfirmOverrideDiagnosticsBlock";

			public const string GlobalFIOStatusCannotBeWritten = "GlobalFIOStatusCannotBeWritten";

			public const string CanNotOpenSaeInCardReaderScope = "CanNotOpenSaeInCardReaderScope";

			public const string BlockNotSupportedOnPlc = "BlockNotSupportedOnPlc";

			public const string ChangeFCommunicationUdtOrDirection = "ChangeFCommunicationUdtOrDirection";

			public const string SsvIsNotSupported = "SsvIsNotSupported";

			public const string ActivateVariableCommunication = "ActivateVariableCommunication";
		}

		/// <summary>
		/// Filter is const and is inlined where it is used, while FailsafeLeaf is static readonly
		/// and is read at run time.
		/// </summary>
		public static class Editor
		{
			public const string Filter = "Filter";

			public static readonly string FailsafeLeaf = "FailsafeLeaf";
		}

		/// <summary>
		/// Every grid entry is a relative path under DomainGrid with the same "Welrator-Safety-UI-"
		/// prefix and an ".xml" ending. HelpFileNameGlobal is a bare name without a path.
		/// </summary>
		public static class MetaId
		{
			/// <summary>
			/// Relative paths with escaped backslashes, so the runtime value reads
			/// DomainGrid\Welrator-Safety-UI-BlockTable.xml.
			/// </summary>
			public const string BlockTableDomainGrid = "DomainGrid\\Welrator-Safety-UI-BlockTable.xml";

			public const string UdtTableDomainGrid = "DomainGrid\\Welrator-Safety-UI-UdtTable.xml";

			public const string SignatureDomainGrid = "DomainGrid\\Welrator-Safety-UI-Signature.xml";

			public const string WebUserDomainGrid = "DomainGrid\\Welrator-Safety-UI-WebUser.xml";

			public const string ObjectPickerTreeViewDomainGrid = "DomainGrid\\Welrator-Safety-UI-ObjectPicker-TreeView.xml";

			public const string ObjectPickerDetailsViewDomainGrid = "DomainGrid\\Welrator-Safety-UI-ObjectPicker-DetailsView.xml";

			public const string ProfiSafeDomainGrid = "DomainGrid\\Welrator-Safety-UI-ProfiSafe.xml";

			public const string HelpFileNameGlobal = "ProgFail";
		}

		/// <summary>
		/// The two factory values are full type names written as strings, so renaming those types
		/// does not update them. BlockIcon and Description repeat BlockGrid's values.
		/// </summary>
		public static class ObjectPickerGrid
		{
			public const string ObjectPickerTreeViewFactory = "Siemens.Welrator.Safety.UI.Controls.ObjectPicker.ObjectPickerTreeViewObjectFactory";

			public const string ObjectPickerDetailsViewFactory = "Siemens.Welrator.Safety.UI.Controls.ObjectPicker.ObjectPickerDetailsViewObjectFactory";

			public const string BlockIcon = "BlockIcon";

			public const string Name = "Name";

			public const string Number = "Number";

			public const string Description = "Description";
		}

		/// <summary>
		/// Help topic strings that share one prefix. FastCommissioningMode,
		/// FastCommissioningConsistentCompile, FastCommissioningFastCompile and
		/// SerialNumberIdentification all hold the same string, so all four point to one topic.
		/// </summary>
		public static class OnlineHelp
		{
			public static readonly string AccessPermission = "oh-hlp:CTProgFAIL/1011";

			public static readonly string CurrentMode = "oh-hlp:CTProgFAIL/1003";

			public static readonly string OfflineSignature = "oh-hlp:CTProgFAIL/1000";

			public static readonly string OnlineSignature = "oh-hlp:CTProgFAIL/1001";

			public static readonly string DisableSafetyMode = "oh-hlp:CTProgFAIL/1020";

			public static readonly string FastCommissioningMode = "oh-hlp:CTProgFAIL/1035";

			public static readonly string FastCommissioningConsistentCompile = "oh-hlp:CTProgFAIL/1035";

			public static readonly string FastCommissioningFastCompile = "oh-hlp:CTProgFAIL/1035";

			public static readonly string SerialNumberIdentification = "oh-hlp:CTProgFAIL/1035";

			public static readonly string LocalData = "oh-hlp:CTProgFAIL/1009";

			public static readonly string FobCycleTime = "oh-hlp:CTProgFAIL/2001";

			public static readonly string FobPhaseshift = "oh-hlp:CTProgFAIL/2002";

			public static readonly string FobPriority = "oh-hlp:CTProgFAIL/2003";

			public static readonly string FobSubtype = "oh-hlp:CTProgFAIL/2000";

			public static readonly string CyclicInterrupt = "oh-hlp:CTProgFAIL/1006";

			public static readonly string DeleteRuntimegroup = "oh-hlp:CTProgFAIL/1012";

			public static readonly string MaximumCycletime = "oh-hlp:CTProgFAIL/1007";

			public static readonly string ExecutionTime = "oh-hlp:CTProgFAIL/1010";

			public static readonly string CommunicationDB = "oh-hlp:CTProgFAIL/1005";

			public static readonly string RuntimegroupCycletime = "oh-hlp:CTProgFAIL/2004";

			public static readonly string CommunicationDBPlus = "oh-hlp:CTProgFAIL/2005";

			public static readonly string DeleteRuntimegroupPlus = "oh-hlp:CTProgFAIL/2006";

			public static readonly string GlobalFIOStatusPlus = "oh-hlp:CTProgFAIL/2105";

			public static readonly string ProcessingBlock = "oh-hlp:CTProgFAIL/1034";

			public static readonly string SafetyPrintout = "oh-hlp:CTProgFAIL/2106";

			/// <summary>
			/// Topics for the F-communication fields, reached as OnlineHelp.FCommunications
			/// followed by the member name.
			/// </summary>
			public static class FCommunications
			{
				public static readonly string Name = "oh-hlp:CTProgFAIL/1026";

				public static readonly string VariableSend = "oh-hlp:CTProgFAIL/1027";

				public static readonly string VariableReceive = "oh-hlp:CTProgFAIL/1028";

				public static readonly string Timeout = "oh-hlp:CTProgFAIL/1029";

				public static readonly string Uuid = "oh-hlp:CTProgFAIL/1030";

				public static readonly string Direction = "oh-hlp:CTProgFAIL/1032";

				public static readonly string FUdt = "oh-hlp:CTProgFAIL/1033";
			}
		}

		/// <summary>
		/// Column keys plus a grid Name in the same dotted UI-namespace form as BlockGrid.Name and
		/// SignatureGrid.Name.
		/// </summary>
		public static class ProfiSafeGrid
		{
			public const string ParameterDescription = "ParameterDescription";

			public const string ParameterStatus = "ParameterStatus";

			public const string OfflineValue = "OfflineValue";

			public const string OnlineValue = "OnlineValue";

			public const string Name = "Siemens.Welrator.Safety.UI.ProfiSafe";
		}

		/// <summary>
		/// Being const, the button texts and the limit of 30 are copied into every place that uses
		/// them.
		/// </summary>
		public static class Protection
		{
			public const string RevokeButton = "Revoke";

			public const string OkButton = "OK";

			public const int FProgrammPasswordMaxLength = 30;
		}

		/// <summary>
		/// Layout numbers followed by nested classes of settings paths. Every path starts with
		/// FailsafeSettings/UserInterface/, and each nested class name appears as the next path
		/// segment, as with CallOptionsView and its IsManualNumber key.
		/// </summary>
		public static class Settings
		{
			public const int StandardSplitterPosition = 190;

			public const int StandardSplitterPositionObjectPicker = 250;

			public const int ObjectPickerHeight = 240;

			/// <summary>
			/// The width of 480 is twice the height of 240 above.
			/// </summary>
			public const int ObjectPickerWidth = 480;

			public const int ObjectPickerAcknowledgeAreaHeight = 30;

			public static class CallOptionsView
			{
				public const string IsManualNumber = "FailsafeSettings/UserInterface/CallOptionsView/IsManualNumber";
			}

			public static class CommunicationGrid
			{
				public const string SendOrReceive = "FailsafeSettings/UserInterface/CommunicationGrid/SendOrReceive";

				public const string DefaultTimeout = "FailsafeSettings/UserInterface/CommunicationGrid/DefaultTimeout";
			}

			public static class ObjectPicker
			{
				public const string SplitterPosition = "FailsafeSettings/UserInterface/ObjectPicker/SplitterPosition";

				public const string ShowEmptyFolder = "FailsafeSettings/UserInterface/ObjectPicker/ShowEmptyFolder";
			}

			public static class RuntimegroupDialog
			{
				public const string AddNewAndOpen = "FailsafeSettings/UserInterface/RuntimegroupDialog/AddNewAndOpen";
			}

			/// <summary>
			/// A second level of nesting adds one more segment to the path, as in
			/// RuntimegroupView/MainSafety/Type.
			/// </summary>
			public static class RuntimegroupView
			{
				public static class CyclicInterrupt
				{
					public const string Type = "FailsafeSettings/UserInterface/RuntimegroupView/CyclicInterrupt/Type";

					public const string IsManualNumber = "FailsafeSettings/UserInterface/RuntimegroupView/CyclicInterrupt/IsManualNumber";
				}

				public static class MainSafety
				{
					public const string Type = "FailsafeSettings/UserInterface/RuntimegroupView/MainSafety/Type";

					public const string IsManualNumber = "FailsafeSettings/UserInterface/RuntimegroupView/MainSafety/IsManualNumber";
				}
			}
		}

		/// <summary>
		/// Description, Status, OfflineSignature, OnlineSignature and Timestamp hold the same
		/// values as their BlockGrid counterparts. The Overall, Fcc, Consistency and Functional
		/// entries exist only here.
		/// </summary>
		public static class SignatureGrid
		{
			public const string Description = "Description";

			public const string Status = "Status";

			public const string OfflineSignature = "OfflineSignature";

			public const string OnlineSignature = "OnlineSignature";

			public const string OfflineOverallFunctionalSignature = "OfflineOverallFunctionalSignature";

			public const string OnlinePlusOverallSignature = "OnlinePlusOverallSignature";

			public const string OnlineClassicOverallSignature = "OnlineClassicOverallSignature";

			public const string OnlineFccConfig = "OnlineFccConfig";

			public const string OnlineConsistencyState = "OnlineConsistencyState";

			public const string OfflineConsistencyState = "OfflineConsistencyState";

			public const string Timestamp = "Timestamp";

			public const string VersionCheck = "VersionCheck";

			public const string Name = "Siemens.Welrator.Safety.UI.Signature";

			public const string OfflineFccActual = "OfflineFccActual";

			public const string OfflineHardwareFunctionalSignature = "OfflineHardwareFunctionalSignature";

			public const string OfflineSoftwareFunctionalSignature = "OfflineSoftwareFunctionalSignature";

			public const string OfflineCommunicationPropertiesSignature = "OfflineCommunicationPropertiesSignature";

			public const string OfflineCommunicationAdressSignature = "OfflineCommunicationAdressSignature";
		}

		/// <summary>
		/// PnvStatusIcon holds "StatusIcon", while each other entry holds its own member name.
		/// </summary>
		public static class StatusIcon
		{
			public const string ExtraIcon = "ExtraIcon";

			public const string Icon = "Icon";

			public const string FinalIcon = "FinalIcon";

			public const string PnvStatusIcon = "StatusIcon";
		}

		public static class UdtGrid
		{
			public const string Status = "Status";

			public const string UsedAndCompiled = "UsedAndCompiled";

			public const string Timestamp = "Timestamp";

			/// <summary>
			/// Its value starts with ViewFrame.SafetyView's string followed by
			/// ".FailsafeUdtsLeaf.Body". The three column keys above share their values with
			/// BlockGrid.
			/// </summary>
			public const string ShowContextMenuEditorId = "Siemens.Welrator.Safety.UI.SafetyView.FailsafeUdtsLeaf.Body";
		}

		/// <summary>
		/// Member names end in View while their values end in Dialog, except SafetyView, whose
		/// value ends in SafetyView.
		/// </summary>
		public static class ViewFrame
		{
			public const string LoginPasswordView = "Siemens.Welrator.Safety.UI.LoginPasswordDialog";

			public const string DefinePasswordView = "Siemens.Welrator.Safety.UI.DefinePasswordDialog";

			public const string ChangePasswordView = "Siemens.Welrator.Safety.UI.ChangePasswordDialog";

			public const string RuntimeGroupView = "Siemens.Welrator.Safety.UI.RuntimeGroupDialog";

			public const string CommunicationView = "Siemens.Welrator.Safety.UI.CommunicationDialog";

			public const string PlusRuntimeGroupView = "Siemens.Welrator.Safety.UI.PlusRuntimeGroupDialog";

			public const string SafetyView = "Siemens.Welrator.Safety.UI.SafetyView";
		}

		/// <summary>
		/// Each value equals its member name.
		/// </summary>
		public static class WebUserGrid
		{
			public const string WebUserName = "WebUserName";

			public const string OfflineAccessRight = "OfflineAccessRight";

			public const string OnlineAccessRight = "OnlineAccessRight";
		}
	}
}
