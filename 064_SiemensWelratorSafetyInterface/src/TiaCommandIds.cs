/*
 * Holds string command IDs as compile-time constants, grouped into nested classes by area, so code
 * names a command by a member path such as TiaCommandIds.S7FP.ChangeFobName instead of a literal.
 * Most values spell that same path joined with dots: IECPL, BlockEditorFrame, Instructions and
 * UpdateLibraryVersion give "IECPL.BlockEditorFrame.Instructions.UpdateLibraryVersion". There is
 * no state and no call order. Each member is a const string, which the C# compiler copies into
 * every assembly that reads it, so a changed value reaches another assembly only after that
 * assembly is rebuilt.
 */
namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Being static and holding only constants and nested classes, it is never instantiated; every
    /// ID is reached by its qualified name.
    /// </summary>
    public static class TiaCommandIds
    {
        /// <summary>
        /// This top-level ID has no prefix, so it never equals IECPL.CreateNewMember, whose value
        /// starts with "IECPL.".
        /// </summary>
        public const string CreateNewMember = "CreateNewMember";

        /// <summary>
        /// Groups the IDs whose values start with "IECPL."; each nested class adds one more
        /// dot-separated segment to that prefix.
        /// </summary>
        public static class IECPL
        {
            public const string CreateNewMember = "IECPL.CreateNewMember";
            /// <summary>
            /// The value holds a TagEditor segment that has no class of its own here, so this ID
            /// can't be rebuilt from the member path alone.
            /// </summary>
            public const string ImportTagsXLSX = "IECPL.TagEditor.ImportTagsXLSX";
            public const string LibBlock = "IECPL.LibBlock";
            public const string ShowDefineTag = "IECPL.ShowDefineTag";
            public const string ShowEditTag = "IECPL.ShowEditTag";

            /// <summary>
            /// Holds the block editor frame IDs; two nested classes below extend its prefix by one
            /// segment each.
            /// </summary>
            public static class BlockEditorFrame
            {
                public const string CallChangeCallType = "IECPL.BlockEditorFrame.CallChangeCallType";
                public const string CallUpdate = "IECPL.BlockEditorFrame.CallUpdate";
                public const string DeleteNetwork = "IECPL.BlockEditorFrame.DeleteNetwork";
                public const string DragDropNetworks = "IECPL.BlockEditorFrame.DragDropNetworks";
                public const string InsertNetwork = "IECPL.BlockEditorFrame.InsertNetwork";
                public const string RepairCalls = "IECPL.BlockEditorFrame.RepairCalls";
                public const string Rollback = "IECPL.BlockEditorFrame.Rollback";
                public const string ShowRenameTag = "IECPL.BlockEditorFrame.ShowRenameTag";
                public const string ShowRewireTag = "IECPL.BlockEditorFrame.ShowRewireTag";

                /// <summary>
                /// Adds the Instructions segment: IECPL, BlockEditorFrame and Instructions give the
                /// prefix of its single ID.
                /// </summary>
                public static class Instructions
                {
                    public const string UpdateLibraryVersion = "IECPL.BlockEditorFrame.Instructions.UpdateLibraryVersion";
                }

                /// <summary>
                /// Adds the InstructionProfileEditor segment to the block editor frame prefix and
                /// holds one ID.
                /// </summary>
                public static class InstructionProfileEditor
                {
                    public const string SaveInstructionProfile = "IECPL.BlockEditorFrame.InstructionProfileEditor.SaveInstructionProfile";
                }
            }

            /// <summary>
            /// Holds the IECPL.BlockInterface IDs. One more value with this same prefix,
            /// ResetAllValuesToDefault, sits in the top-level BlockInterface class, so a search for
            /// this group has to cover both classes.
            /// </summary>
            public static class BlockInterface
            {
                public const string CopyAll = "IECPL.BlockInterface.CopyAll";
                /// <summary>
                /// A separate ID from CopyAll above: the shared stem doesn't make one value equal
                /// the other.
                /// </summary>
                public const string CopyAllMassOp = "IECPL.BlockInterface.CopyAllMassOp";
                /// <summary>
                /// Distinct from Common.SetProperty and Common.SetProperties, whose values carry
                /// the "Common." prefix instead.
                /// </summary>
                public const string SetProperty = "IECPL.BlockInterface.SetProperty";
            }

            /// <summary>
            /// IDs for adding and changing blocks and types; the nested Library class extends the
            /// prefix to IECPL.BlockLogic.Library.
            /// </summary>
            public static class BlockLogic
            {
                public const string AddNewBlock = "IECPL.BlockLogic.AddNewBlock";
                public const string AddNewUserDataType = "IECPL.BlockLogic.AddNewUserDataType";
                /// <summary>
                /// The Dialog suffix makes this a value of its own, never equal to
                /// AddNewUserDataType.
                /// </summary>
                public const string AddNewUserDataTypeDialog = "IECPL.BlockLogic.AddNewUserDataTypeDialog";
                public const string GenerateBlocksFromSingleFile = "IECPL.BlockLogic.GenerateBlocksFromSingleFile";
                public const string SwitchBlockLanguage = "IECPL.BlockLogic.SwitchBlockLanguage";

                /// <summary>
                /// Three IDs for library user types, each under the IECPL.BlockLogic.Library
                /// prefix.
                /// </summary>
                public static class Library
                {
                    public const string CreateLibraryUserType = "IECPL.BlockLogic.Library.CreateLibraryUserType";
                    public const string CreateLibraryUserTypeInstanceCanUndo = "IECPL.BlockLogic.Library.CreateLibraryUserTypeInstanceCanUndo";
                    public const string DisconnectFromLibraryUserType = "IECPL.BlockLogic.Library.DisconnectFromLibraryUserType";
                }
            }

            /// <summary>
            /// IDs under the FLG segment, one per editing operation, all sharing the "IECPL.FLG."
            /// prefix.
            /// </summary>
            public static class FLG
            {
                public const string ChangeType = "IECPL.FLG.ChangeType";
                public const string DeleteForCut = "IECPL.FLG.DeleteForCut";
                public const string DragDrop = "IECPL.FLG.DragDrop";
                public const string EditComment = "IECPL.FLG.EditComment";
                public const string EditOperand = "IECPL.FLG.EditOperand";
                public const string InsertBox = "IECPL.FLG.InsertBox";
                public const string InsertClose = "IECPL.FLG.InsertClose";
                public const string InsertCoil = "IECPL.FLG.InsertCoil";
                public const string InsertComment = "IECPL.FLG.InsertComment";
                public const string InsertConnection = "IECPL.FLG.InsertConnection";
                public const string InsertConnector = "IECPL.FLG.InsertConnector";
                public const string InsertOpen = "IECPL.FLG.InsertOpen";
                public const string NegateConnector = "IECPL.FLG.NegateConnector";
                public const string ReplaceBox = "IECPL.FLG.ReplaceBox";
                public const string ShortCutF2 = "IECPL.FLG.ShortCutF2";
                public const string ShortCutF3 = "IECPL.FLG.ShortCutF3";
                public const string ShowRenameBlock = "IECPL.FLG.ShowRenameBlock";
            }

            /// <summary>
            /// IDs under the NetworkEditorFrame segment; they share no value with the
            /// BlockEditorFrame group despite the similar name.
            /// </summary>
            public static class NetworkEditorFrame
            {
                public const string BlockHeader = "IECPL.NetworkEditorFrame.BlockHeader";
                public const string ChangeNetworkComment = "IECPL.NetworkEditorFrame.ChangeNetworkComment";
                public const string ChangeNetworkTitle = "IECPL.NetworkEditorFrame.ChangeNetworkTitle";
                public const string PasteNetwork = "IECPL.NetworkEditorFrame.PasteNetwork";
            }

            /// <summary>
            /// Holds no ID of its own, only the nested Protection class with its two IDs.
            /// </summary>
            public static class Openness
            {

                public class Protection
                {
                    public const string Protect = "IECPL.Openess.Protection.Protect";
                    public const string Unprotect = "IECPL.Openess.Protection.Unprotect";
                }
            }

            /// <summary>
            /// Holds the single ID of the Prepare segment.
            /// </summary>
            public static class Prepare
            {
                public const string CommonDelete = "IECPL.Prepare.CommonDelete";
            }
        }

        /// <summary>
        /// Groups IDs whose values mostly start with "Application."; the nested Library class
        /// extends that prefix to Application.Library.
        /// </summary>
        public static class Application
        {
            public const string Delete = "Application.Delete";
            public const string EditObject = "Application.EditObject";
            public const string ManageKnowHowProtection = "Application.ManageKnowHowProtection";
            public const string MultiuserRefreshLocalSession = "Applicatiion.MU.RefreshLocalSession";
            public const string Print = "Application.Print";
            public const string Rename = "Application.Rename";
            public const string ShowPropertiesDialog = "Application.ShowPropertiesDialog";

            /// <summary>
            /// These four values keep the Application.Library prefix, so none of them equals an ID
            /// of Common.Library further down, though both classes are named Library.
            /// </summary>
            public static class Library
            {
                public const string CreateInstanceFromClipboard = "Application.Library.CreateInstanceFromClipboard";
                public const string EditInstance = "Application.Library.EditInstance";
                public const string EditType = "Application.Library.EditType";
                public const string EditVersion = "Application.Library.EditVersion";
            }
        }

        /// <summary>
        /// A class of its own at the top level, separate from IECPL.BlockInterface; its one member
        /// is reached as TiaCommandIds.BlockInterface.ResetAllValuesToDefault.
        /// </summary>
        public static class BlockInterface
        {
            public const string ResetAllValuesToDefault = "IECPL.BlockInterface.ResetAllValuesToDefault";
        }

        /// <summary>
        /// Groups IDs whose values mostly start with "Common."; the three Hwcn entries below start
        /// with Hwcn.Openness.HardwareObject instead.
        /// </summary>
        public static class Common
        {
            public const string Copy = "Common.Copy";
            public const string Create = "Common.Create";
            public const string Cut = "Common.Cut";
            public const string Delete = "Common.Delete";
            /// <summary>
            /// The three Plug IDs share one prefix and differ only in the last segment: Copy, Move
            /// or New.
            /// </summary>
            public const string HwcnOpennessPlugCopy = "Hwcn.Openness.HardwareObject.PlugCopy";
            public const string HwcnOpennessPlugMove = "Hwcn.Openness.HardwareObject.PlugMove";
            public const string HwcnOpennessPlugNew = "Hwcn.Openness.HardwareObject.PlugNew";
            public const string MultiuserMergeSessionToServerProject = "Common.MU.MergeSessionToServerProject";
            public const string MultiuserPullServerChanges = "Common.MU.PullServerChanges";
            public const string Paste = "Common.Paste";
            /// <summary>
            /// SetProperties and SetProperty are separate values; the trailing s alone tells them
            /// apart.
            /// </summary>
            public const string SetProperties = "Common.SetProperties";
            public const string SetProperty = "Common.SetProperty";
            /// <summary>
            /// A value of its own, never equal to Paste above.
            /// </summary>
            public const string SubPaste = "Common.SubPaste";
            public const string Upload = "Common.Upload";

            /// <summary>
            /// Library IDs of the Common group. DiscardVersion, ReleaseVersion and similar values
            /// keep Common.Library, while CreateMasterCopy, CreateMultiMasterCopy and
            /// PasteMasterCopy have no Library segment in their values.
            /// </summary>
            public static class Library
            {
                public const string CreateMasterCopy = "Common.CreateMasterCopy";
                public const string CreateMultiMasterCopy = "Common.CreateMultiMasterCopy";
                public const string DiscardVersion = "Common.Library.DiscardVersion";
                /// <summary>
                /// The Mass prefix makes this a separate value from DiscardVersion.
                /// </summary>
                public const string MassDiscardVersion = "Common.Library.MassDiscardVersion";
                public const string PasteMasterCopy = "Common.PasteMasterCopy";
                public const string PrivateDeleteTypeInstances = "Common.Library.PrivateDeleteTypes";
                public const string PrivateDeleteVersions = "Common.Library.PrivateDeleteVersions";
                public const string ReleaseVersion = "Common.Library.ReleaseVersion";
                public const string UpdateProjectDeviceInstancesOfType = "Common.Library.UpdateProjectDeviceInstancesOfType";

                /// <summary>
                /// One ID whose value extends the Common.Library prefix by an Openness segment.
                /// </summary>
                public static class Openness
                {
                    public const string CreateFrom = "Common.Library.Openness.CreateFrom";
                }
            }
        }

        /// <summary>
        /// Two sync IDs, one for each direction, differing only in LeftToRight versus RightToLeft.
        /// </summary>
        public static class Compare
        {
            public const string SyncLeftToRight = "Compare.SyncLeftToRight";
            public const string SyncRightToLeft = "Compare.SyncRightToLeft";
        }

        public static class DomainGrid
        {
            public const string AutoFillEnd = "DomainGrid.AutoFillEnd";
        }

        /// <summary>
        /// Its four values start with "S7FP." although the class is GenericCommands, and none of
        /// them equals a value of the S7FP class below.
        /// </summary>
        public static class GenericCommands
        {
            public const string GenericCommand = "S7FP.GenericCommand";
            public const string GenericCommandAccesscontrolled = "S7FP.GenericCommandAccessControlled";
            public const string GenericCommandDescriptionResourceIdArgument = "S7FP.GenericCommandDescriptionResourceId";
            public const string GenericCommandDescriptionRersourceTypeArgument = "S7FP.GenericCommandDescriptionResourceType";
        }

        /// <summary>
        /// Hwcn IDs; the nested Application class adds its segment, and ChangeDeviceType adds one
        /// more below that.
        /// </summary>
        public static class Hwcn
        {
            public const string AddNewAddressMapItem = "Hwcn.AddNewAddressMapItem";
            public const string ChangeModel = "Hwcn.ChangeModel";
            public const string DeleteAddressMapItem = "Hwcn.DeleteAddressMapItem";

            public static class Application
            {
                public const string AssignToDistributedIOMaster = "Hwcn.Application.AssignToDistributedIOMaster";
                /// <summary>
                /// The Action suffix keeps this value apart from AssignToDistributedIOMaster above.
                /// </summary>
                public const string AssignToDistributedIOMasterAction = "Hwcn.Application.AssignToDistributedIOMasterAction";
                public const string AssignToSubnetAction = "Hwcn.Application.AssignToSubnetAction";
                public const string CreateDistributedIOSystem = "Hwcn.Application.CreateDistributedIOSystem";
                public const string Disconnect = "Hwcn.Application.Disconnect";
                public const string DisconnectFromDistributedIOSystem = "Hwcn.Application.DisconnectFromDistributedIOSystem";

                /// <summary>
                /// Worked path: Hwcn, Application, ChangeDeviceType and ShowDialog join to give the
                /// one value below.
                /// </summary>
                public static class ChangeDeviceType
                {
                    public const string ShowDialog = "Hwcn.Application.ChangeDeviceType.ShowDialog";
                }
            }
        }

        /// <summary>
        /// Has no IDs of its own. In its three nested classes the middle segment comes from the
        /// value, not from the class name: SimotionHwcn's value uses Profisafe and StartDrive's use
        /// Drives.
        /// </summary>
        public static class MC
        {
            public static class SimotionHwcn
            {
                public const string SetDestinationAddress = "MC.Profisafe.SetDestinationAddress";
            }

            public static class Sinumerik
            {
                public const string ChangeSinumerikSafetyMode = "MC.Sinumerik.ChangeSinumerikSafetyMode";
            }

            /// <summary>
            /// These four values don't share one prefix: the telegram IDs sit under
            /// MC.Drives.Hwcn.IOCommunication, while ChangeSafetyParameter sits under
            /// MC.Drives.Edd.
            /// </summary>
            public static class StartDrive
            {
                public const string AddSafetyTelegram = "MC.Drives.Hwcn.IOCommunication.AddSafetyTelegram";
                public const string ChangeSafetyParameter = "MC.Drives.Edd.ChangeSafetyParameter";
                public const string ChangeSafetyTelegram = "MC.Drives.Hwcn.IOCommunication.ChangeSafetyTelegram";
                public const string DeleteSafetyTelegram = "MC.Drives.Hwcn.IOCommunication.DeleteSafetyTelegram";
            }
        }
        
        /// <summary>
        /// Holds a single ID for this combo box.
        /// </summary>
        public static class MasterLinkComboBox
        {
            public const string SelectionChangeCommitted = "MasterLinkComboBox.SelectionChangeCommitted";
        }
        
        /// <summary>
        /// Profile IDs for adding, activating and deactivating, each a value of its own.
        /// </summary>
        public static class MenuAction
        {
            public const string ActivateProfile = "MenuAction.ActivateProfile";
            public const string AddProfile = "MenuAction.AddProfile";
            public const string DeactivateProfile = "MenuAction.DeactivateProfile";
        }
        
        /// <summary>
        /// Holds Compile, and through the nested CompileInternal class a second ID whose value
        /// extends OnlineService.CompileInternal.
        /// </summary>
        public static class OnlineService
        {
            public const string Compile = "OnlineService.Compile";

            public static class CompileInternal
            {
                public const string CallInitBl = "OnlineService.CompileInternal.CallInitBl";
            }
        }

        /// <summary>
        /// The largest group, with values under "S7FP.". Most are Change plus a setting, and many
        /// come in pairs with a WithValidation variant whose value is a separate string.
        /// </summary>
        public static class S7FP
        {
            public const string ActivateFChangelog = "S7FP.ActivateFChangelog";
            public const string AddCommunicationBlock = "S7FP.AddCommunicationBlock";
            public const string ChangeCallingBlock = "S7FP.ChangeCallingBlock";
            public const string ChangeCommunicationBlock = "S7FP.ChangeCommunicationBlock";
            public const string ChangeConsistentUploadEnabled = "S7FP.ChangeConsistentUploadEnabled";
            public const string ChangeCreateDriverIdbsWithoutPrefix = "S7FP.ChangeCreateDriverIdbsWithoutPrefix";
            public const string ChangeFastCommissioningCompileKind = "S7FP.ChangeFastCommissioningCompileKind";
            public const string ChangeFastCommissioningEnabled = "S7FP.ChangeFastCommissioningEnabled";
            public const string ChangeFobCycletime = "S7FP.ChangeFobCycletime";
            /// <summary>
            /// Like each WithValidation ID here, this one is its own string, so a check for
            /// ChangeFobCycletime's value never matches it; handling both needs both constants.
            /// </summary>
            public const string ChangeFobCycletimeWithValidation = "S7FP.ChangeFobCycletimeWithValidation";
            public const string ChangeFobName = "S7FP.ChangeFobName";
            public const string ChangeFobNumber = "S7FP.ChangeFobNumber";
            public const string ChangeFobNumberWithValidation = "S7FP.ChangeFobNumberWithValidation";
            public const string ChangeFobPhaseshift = "S7FP.ChangeFobPhaseshift";
            public const string ChangeFobPhaseshiftWithValidation = "S7FP.ChangeFobPhaseshiftWithValidation";
            public const string ChangeFobPriority = "S7FP.ChangeFobPriority";
            public const string ChangeFobPriorityWithValidation = "S7FP.ChangeFobPriorityWithValidation";
            public const string ChangeFobSubType = "S7FP.ChangeFobSubType";
            /// <summary>
            /// The From IDs for data blocks, function blocks and functions pair with the To IDs
            /// further down; each of the six is a separate value.
            /// </summary>
            public const string ChangeFromDatablockValue = "S7FP.ChangeFromDatablockValue";
            public const string ChangeFromFunctionblockValue = "S7FP.ChangeFromFunctionblockValue";
            public const string ChangeFromFunctionsValue = "S7FP.ChangeFromFunctionsValue";
            /// <summary>
            /// Its value ends in ChangeIDB exactly as the member does, so it is unrelated to the
            /// Change...Value IDs around it.
            /// </summary>
            public const string ChangeIDB = "S7FP.ChangeIDB";
            public const string ChangeLocalDataLength = "S7FP.ChangeLocalDataLength";
            public const string ChangeMainSafetyBlock = "S7FP.ChangeMainSafetyBlock";
            public const string ChangeNumberBehavior = "S7FP.ChangeNumberBehavior";
            public const string ChangePostProcessingBlock = "S7FP.ChangePostProcessingBlock";
            public const string ChangePostProcessingBlockWithValidation = "S7FP.ChangePostProcessingBlockWithValidation";
            public const string ChangePreProcessingBlock = "S7FP.ChangePreProcessingBlock";
            public const string ChangePreProcessingBlockWithValidation = "S7FP.ChangePreProcessingBlockWithValidation";
            public const string ChangeRtgSysinfoName = "S7FP.ChangeRtgSysinfoName";
            public const string ChangeRtgSysinfoNameWithValidation = "S7FP.ChangeRtgSysinfoNameWithValidation";
            public const string ChangeRuntimegroupMaxCycletime = "S7FP.ChangeRuntimegroupMaxCycletime";
            public const string ChangeRuntimegroupMaxCycletimeWithValidation = "S7FP.ChangeRuntimegroupMaxCycletimeWithValidation";
            public const string ChangeRuntimegroupName = "S7FP.ChangeRuntimegroupName";
            public const string ChangeRuntimegroupWarnCycletime = "S7FP.ChangeRuntimegroupWarnCycletime";
            public const string ChangeRuntimegroupWarnCycletimeWithValidation = "S7FP.ChangeRuntimegroupWarnCycletimeWithValidation";
            /// <summary>
            /// Two safety mode IDs, one for whether it can be disabled and one for the deactivation
            /// timeout; they share only the ChangeSafetyMode stem.
            /// </summary>
            public const string ChangeSafetyModeCanBeDisabled = "S7FP.ChangeSafetyModeCanBeDisabled";
            public const string ChangeSafetyModeDeactivationTimeOut = "S7FP.ChangeSafetyModeDeactivationTimeOut";
            public const string ChangeSafetySystemVersion = "S7FP.ChangeSafetySystemVersion";
            public const string ChangeSafetySystemVersionWithValidation = "S7FP.ChangeSafetySystemVersionWithValidation";
            public const string ChangeSerialNumber = "S7FP.ChangeSerialNumber";
            public const string ChangeToDatablockValue = "S7FP.ChangeToDatablockValue";
            public const string ChangeToFunctionblockValue = "S7FP.ChangeToFunctionblockValue";
            public const string ChangeToFunctionsValue = "S7FP.ChangeToFunctionsValue";
            public const string ChangeVariableCommunicationEnabled = "S7FP.ChangeVariableCommunicationEnabled";
            public const string CleanCompilerGeneratedObjects = "S7FP.CleanCompilerGeneratedObjects";
            /// <summary>
            /// The value inserts Get, as in S7FP.GetCollectiveFailsafeSignature, and
            /// FailsafeFccConfigSignature below does the same, so a search by value has to look for
            /// the Get form.
            /// </summary>
            public const string CollectiveFailsafeSignature = "S7FP.GetCollectiveFailsafeSignature";
            public const string CreateCommunication = "S7FP.CreateCommunication";
            public const string CreateRuntimegroup = "S7FP.CreateRuntimegroup";
            /// <summary>
            /// DefinePassword, ModifyPassword and RemovePassword are three distinct values for the
            /// password operations.
            /// </summary>
            public const string DefinePassword = "S7FP.DefinePassword";
            public const string DeleteCommunication = "S7FP.DeleteCommunication";
            public const string DeleteRuntimegroup = "S7FP.DeleteRuntimegroup";
            public const string FailsafeFccConfigSignature = "S7FP.GetFailsafeFccConfigSignature";
            public const string GenerateGlobalFIOStatusBlock = "S7FP.GenerateGlobalFIOStatusBlock";
            /// <summary>
            /// The value ends in GenerateNewUuid while the member ends in GUID, so the two
            /// spellings have to be matched as they stand.
            /// </summary>
            public const string GenerateNewGUID = "S7FP.GenerateNewUuid";
            /// <summary>
            /// Grouped with S7FP, but its value starts with Application.SearchReplace, so a search
            /// under the S7FP prefix won't find it.
            /// </summary>
            public const string GlobSearchNavigateToSearchHit = "Application.SearchReplace.NavigateToSearchHit";
            public const string GoToProtection = "S7FP.GoToProtection";
            public const string LogingProcess = "S7FP.LogingProcess";
            public const string ModifyPassword = "S7FP.ModifyPassword";
            public const string OpenSAE = "S7FP.OpenSAE";
            /// <summary>
            /// A value of its own for pasting several communications, distinct from
            /// CreateCommunication and DeleteCommunication above.
            /// </summary>
            public const string PasteMultipleCommunications = "S7FP.PasteMultipleCommunications";
            public const string RemoveCommunicationBlock = "S7FP.RemoveCommunicationBlock";
            public const string RemovePassword = "S7FP.RemovePassword";
            public const string SimulateFWDTime2Support = "S7FP.SimulateFWDTime2Support";
            public const string SimulateIxrorioNeoPLC = "S7FP.SimulateIxrorioNeoPLC";

            /// <summary>
            /// Extends the S7FP prefix by a Communication segment; ChangeGuid and CreateNewGuid
            /// here are distinct from S7FP.GenerateNewGUID's value above.
            /// </summary>
            public static class Communication
            {
                public const string ChangeDirection = "S7FP.Communication.ChangeDirection";
                public const string ChangeGuid = "S7FP.Communication.ChangeGuid";
                public const string ChangeName = "S7FP.Communication.ChangeName";
                public const string ChangeTimeout = "S7FP.Communication.ChangeTimeout";
                public const string ChangeUdt = "S7FP.Communication.ChangeUdt";
                public const string CreateNewGuid = "S7FP.Communication.CreateNewGuid";
            }
        }
    }
}
