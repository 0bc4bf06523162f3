/*
 * Runs pre-download checks that decide whether an offline PLC program may be loaded to the target,
 * each as an internal method returning true to continue and false to block. The checks cover
 * retentive memory, tag retain areas, language count, installed products, duplicate blocks, the
 * load command, editor prohibition, binding and copy protection, know-how protection for
 * simulation, the download timestamp and adapted offline data. A failing check writes a feedback
 * message into a category line under LoadContext.LoadMessageHeadline, creating that line on first
 * use so that later checks add to the same line. Services come from the working context's DLC
 * manager, and device limits come from the MDD edit and download attribute services.
 */
using System.Collections.Generic;
using System.Globalization;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.BL;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.Security.AuditLog.Dto;

using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model.Engineering;
using Siemens.Welrator.Lang.Hwcn.Loading.Interfaces;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.NamedValueTypes.Interfaces;
using Siemens.Welrator.Lang.Toolbox.DotNet;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.SymbolInterface;

using Siemens.Welrator.PlcLanguages.AttributeSet.SwTarget.ProjectVersion;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FingerprintToUI;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.PlcLanguages.Toolbox.Tia;
using Siemens.Welrator.PlcLanguages.Toolbox.Tia.Lang;
using System;
using Siemens.Welrator.PlcLanguages.Toolbox.Tia.Security.AuditLog;
using Siemens.Welrator.PlcLanguages.Toolbox.Tia.CPU;
using Siemens.Welrator.PlcLanguages.Toolbox.Tia.Binding;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Name;
using Siemens.Welrator.Lang.NameInternal;
using Siemens.Welrator.Lang.SymbolInternal;
using Siemens.Welrator.PlcLanguages.CodeTransformationInterface;
using Siemens.Welrator.PlcLanguages.AttributeSet.Blocks.IecProgUnit;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Rules
{
    /// <summary>
    /// Each check reads the offline model, the connection and the message headline through the Rule
    /// base members, so the checks share no state of their own and can run in any order.
    /// </summary>
    internal class PreconditionRuleImplementation : Rule
    {
        /// <summary>
        /// Passes the models and load context straight to the base Rule, which exposes them as
        /// OfflineModel and LoadContext.
        /// </summary>
        public PreconditionRuleImplementation(IOfflineModel offlineModel, IOnlineModel onlineModel, IPlusLoadContext loadContext)
            : base(offlineModel, onlineModel, loadContext)
        {
        }

        /// <summary>
        /// Compares the retentive memory the offline program needs with the maximum reported by the
        /// first hardware retain discovery service that loads. It then checks the M, C and T retain
        /// tag areas. Returns false with a message under "CheckBeforeDownloadWithoutInput" when no
        /// maximum could be obtained or when either test fails.
        /// </summary>
        internal bool CheckRetentiveMemory()
        {
            ILoadMessageCategoryLine line;

            // Get the offline ICoreObject
            ICoreObject offlinePlc = LoadContext.LoadConnection.OfflineTarget;
            // Get the online ICoreObject
            ICoreObject onlinePlc = LoadContext.LoadConnection.OnlineTarget;

            // Skip check if we are downloading to a card reader
            if (LoadContext.LoadConnection.CardReaderSlot == null)
            {
                // Calculate the size of retentive memory that may be used.
                IResourceInformations resourceInfos = LoadContext.WorkingContext.DlcManager.Load(
                    "Siemens.Simatic.PlcLanguages.PLCrossRef.ResourcesFactory") as IResourceInformations;
                // The needed size comes from the cross-reference resource service. The cast result
                // is used without a null test, so that DLC must load.
                int neededRetentiveMemory = resourceInfos.GetUsedRetentiveMemory(offlinePlc);

                // Stays 0 and the flag stays false unless a discovery service answers. The flag,
                // not the size, decides whether a maximum is known.
                int retiveMemorySize = 0;
                bool retiveMemorySizeFlag = false;

                IDlcManager dlcManager = LoadContext.WorkingContext.DlcManager;

                DlcLoadFilter filter = new DlcLoadFilter();
                // Restricts the search to DLCs that declare the IHwRetainDiscovery interface, so
                // an empty result simply leaves the flag false.
                filter.InterfaceIds = new string[] { typeof(IHwRetainDiscovery).FullName };

                ICollection<IDlcMetaInfo> dlcMetaInfos = dlcManager.FindDlcMetaInfos(filter);

                // Services that fail to load or fail the cast are skipped. The first usable one is
                // asked, and the loop stops after it, whatever GetMaxRetain returns.
                foreach (IDlcMetaInfo dlcMetaInfo in dlcMetaInfos)
                {
                    IHwRetainDiscovery retainDiscovery =
                        LoadContext.WorkingContext.DlcManager.Load(dlcMetaInfo.ServiceId, false) as IHwRetainDiscovery;
                    if (retainDiscovery != null)
                    {
                        // The discovery context is built from the current connection and common
                        // load data, so the maximum refers to the connected device.
                        IHwRetainDiscoveryContext ctx = HwRetainDiscoveryContext.CreateContext(LoadContext.LoadConnection, LoadContext.LoadCommonData);
                        retiveMemorySizeFlag = retainDiscovery.GetMaxRetain(ctx, out retiveMemorySize);
                        break;
                    }
                }

                // Reached either when no discovery service was found or when GetMaxRetain returned
                // false. Both cases give the same message.
                if (!retiveMemorySizeFlag)
                {
                    // The indexer returns null when the category does not exist yet, so the line
                    // is created once and then reused by later checks.
                    line = LoadContext.LoadMessageHeadline["CheckBeforeDownloadWithoutInput"];
                    if (null == line)
                    {
                        line = LoadContext.LoadMessageHeadline.AddCategoryLine(
                            "CheckBeforeDownloadWithoutInput",
                            "FeedbackBlocklogic",
                            "CheckBeforeDownloadWithoutInput");
                    }

                    line.AddMessage(null, "FeedbackBlocklogic", "BL_Disconnected_DLiR");
                    // Marking the line read-only stops the user from acting on it in the load
                    // dialog before the download is rejected.
                    line.ReadOnly = true;
                    return false;
                }

                // halt the check, if an error occurred concerning tag retain memory
                bool ret = CheckRetainTagMemorySize(offlinePlc);

                // A reported maximum of -1 skips the size comparison, so only the tag check can
                // fail. For example, needed 2048 and maximum 1024 fails, and needed 2048 with
                // maximum -1 passes if the tag check passed.
                if ((retiveMemorySize != -1 && neededRetentiveMemory > retiveMemorySize) || ret == false)
                {
                    line = LoadContext.LoadMessageHeadline["CheckBeforeDownloadWithoutInput"];
                    if (null == line)
                    {
                        line = LoadContext.LoadMessageHeadline.AddCategoryLine(
                            "CheckBeforeDownloadWithoutInput",
                            "FeedbackBlocklogic",
                            "CheckBeforeDownloadWithoutInput");
                    }
                    // The memory-size failure and the tag-area failure share this single message.
                    line.AddMessage(null, "FeedbackBlocklogic", "BL_REM_DIM");
                    line.ReadOnly = true;
                    return false;
                }
                return true;
            }
            else
            {
                // We are downloading to a card reader. Skip this check.
                return true;
            }
        }

        /// <summary>
        /// Checks the retain sizes of the internal (M), S5 counter (C) and S5 timer (T) areas
        /// against the device limits. Returns at the first area that is too large.
        /// </summary>
        private bool CheckRetainTagMemorySize(ICoreObject offlinePlc)
        {
            IMDDServiceEdit mddServiceEdit = LoadContext.LoadContextData.MddService.EditAttributes;
            IMDDPlusServiceDownloadInternal mddServicePlusDownload =
                LoadContext.LoadContextData.MddService.DownloadAttributes as IMDDPlusServiceDownloadInternal;

            // Without either MDD service there are no limits to compare against, so the check
            // passes.
            if (mddServiceEdit == null || mddServicePlusDownload == null)
            {
                // nothing to check
                return true;
            }

            ITagMemorySize tagMemorySizeService =
                LoadContext.WorkingContext.DlcManager.Load(
                "Siemens.Simatic.PlcLanguages.BlockLogic.TagMemorySize") as ITagMemorySize;
            // A missing tag memory size service is treated as a hard failure and throws, unlike
            // the discovery services in CheckRetentiveMemory, which are optional.
            if (tagMemorySizeService == null)
            {
                throw new DlcManagerException(
                    "Could not load 'Siemens.Simatic.PlcLanguages.BlockLogic.TagMemorySize'");
            }

            // M
            long requiredByteCount = tagMemorySizeService.GetTagRetainMemorySize(offlinePlc, TagTypeRetain.Internal);
            // MaxM is used as the highest allowed index, so the limit is MaxM + 1. With MaxM =
            // 255, up to 256 bytes pass and 257 fail.
            int allowedByteCount = mddServiceEdit.MaxM + 1;

            if (requiredByteCount > allowedByteCount)
            {
                return false;
            }

            // C
            requiredByteCount = tagMemorySizeService.GetTagRetainMemorySize(offlinePlc, TagTypeRetain.S5Counter) /
                                mddServicePlusDownload.S5CounterRetainMemoryConsumption;
            // The counter byte size divided by the per-counter consumption gives a counter count,
            // using integer division into a long. For example, 40 bytes at 2 bytes each is 20
            // counters, which is above MaxC = 15 plus 1, so the check fails. A consumption of zero
            // would throw DivideByZeroException.
            allowedByteCount = mddServiceEdit.MaxC + 1;

            if (requiredByteCount > allowedByteCount)
            {
                return false;
            }

            // T
            requiredByteCount = tagMemorySizeService.GetTagRetainMemorySize(offlinePlc, TagTypeRetain.S5Timer) /
                                mddServicePlusDownload.S5TimerRetainMemoryConsumption;
            // Works the same way as the counter case, using the timer consumption and MaxT.
            allowedByteCount = mddServiceEdit.MaxT + 1;

            if (requiredByteCount > allowedByteCount)
            {
                return false;
            }

            // all ok
            return true;
        }

        /// <summary>
        /// Fails when the PLC is configured with more target languages than the hardware
        /// configuration facade reports as the maximum for that PLC.
        /// </summary>
        internal bool CheckHwcnLanguageConfiguration()
        {
            ILoadMessageCategoryLine line;

            ICoreObject offlinePlc = LoadContext.LoadConnection.OfflineTarget;
            IHwcnMethodFacade hwcnFacade = HwcnMethodFacade.Create(LoadContext.WorkingContext);
            // Copying into a List gives a Count, whatever enumerable the facade returns.
            List<CultureInfo> targetLanguages =
               new List<CultureInfo>(hwcnFacade.GetTargetCultureList(offlinePlc));
            int maxTargetCultures = hwcnFacade.GetMaxTargetCultures(offlinePlc);

            // Equality passes. For example, 3 languages with a maximum of 3 pass, and 3 with a
            // maximum of 2 fail.
            if (targetLanguages.Count > maxTargetCultures)
            {
                line = LoadContext.LoadMessageHeadline["CheckBeforeDownloadWithoutInput"];
                if (null == line)
                {
                    line = LoadContext.LoadMessageHeadline.AddCategoryLine(
                        "CheckBeforeDownloadWithoutInput",
                        "FeedbackBlocklogic",
                        "CheckBeforeDownloadWithoutInput");
                }

                // The allowed maximum is passed as the single message parameter, so the text can
                // name the limit.
                line.AddMessage(
                    null,
                    "FeedbackBlocklogic",
                    "BL_DOWNLOAD_MAX_LANGUAGES_EXCEEDED",
                    new string[] { maxTargetCultures.ToString() });
                line.ReadOnly = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Blocks the download when release management reports products missing for the offline
        /// target. The missing list goes into the message text.
        /// </summary>
        internal bool CheckInstalledProducts()
        {
            // The null-conditional call turns a null result into a null string, which then counts
            // as nothing missing.
            string missingProducts = ReleaseManagementUtils.GetMissingProductsAsString(
                LoadContext.LoadConnection.OfflineTarget)?.ToString();

            if (string.IsNullOrEmpty(missingProducts))
            {
                return true;
            }

            // Unlike the other categories, this line is read with the indexer and not created, so
            // the "NotAllProductsInstalleds" category must already exist.
            var line = LoadContext.LoadMessageHeadline["NotAllProductsInstalleds"];
            line.AddMessage(
                null,
                "FeedbackBlocklogic",
                "BL_NOT_ALL_PRODUCTS_INSTALLED",
                new string[] { missingProducts });
            return false;
        }

        /// <summary>
        /// Fails only when the offline model's status is DuplicateBlocks. Any other status,
        /// including other error states, passes here.
        /// </summary>
        internal bool CheckDuplicateBlocks()
        {
            ILoadMessageCategoryLine line;
            if (LoadContext.LoadContextData.OfflineModel.ActualModelStatus !=  ModelStatus.DuplicateBlocks)
            {
                // nothing to do
                return true;
            }

            // The message goes to the existing "NeedCompiles" category, which is not created here.
            line = LoadContext.LoadMessageHeadline["NeedCompiles"];
            line.AddMessage(null, "FeedbackBlocklogic", "BL_DOWNLOAD_DUPLICATE_ADDRESS");

            return false;
        }

        /// <summary>
        /// Accepts the load only when the first command object is IBrowsable. Other objects are not
        /// checked.
        /// </summary>
        internal bool CheckLoadCommand()
        {
            if (LoadContext.Command.CommandObjects[0] is IBrowsable)
            {
                // everything ok, since I don't know how to handle other commands
                return true;
            }

            // The error is shown through the OMS error handler first, and then the same code is
            // recorded as a load message.
            Error error = new Error();
            error.CompleteCode = -107;
            LoadContext.OmsErrorHandling.ShowError(error, null, true, null);

            ILoadMessageCategoryLine line = LoadContext.LoadMessageHeadline["CheckBeforeDownloadWithoutInput"];
            if (null == line)
            {
                line = LoadContext.LoadMessageHeadline.AddCategoryLine(
                    "CheckBeforeDownloadWithoutInput",
                    "FeedbackBlocklogic",
                    "CheckBeforeDownloadWithoutInput");
            }
            error.CompleteCode = -107;
            // The code appears in the message as its decimal text, "-107".
            line.AddMessage(
                null,
                "FeedbackBlocklogic",
                "BL_INT_ERROR",
                new string[] { Convert.ToString(error.CompleteCode) });
            return false;
        }

        /// <summary>
        /// Fails at the first offline block whose business-logic block has IsDownloadAllowed false.
        /// </summary>
        internal bool CheckEditorProhibition()
        {
            // check whether all blocks have the 'downloadAllowed' attribute set
            bool isDownloadable = true;
            IEnumerable<IBlockDescription> offBlocks = LoadContext.LoadContextData.OfflineModel.GetAllBlocks();
            // Blocks without an offline object, or whose business logic is not an IBlockBase, are
            // skipped and never make the check fail.
            foreach (IBlockDescription onlBlock in offBlocks)
            {
                ICoreObject offlineObject = LoadContext.LoadContextData.OfflineModel.GetOfflineObject(onlBlock.Id);

                if (offlineObject != null)
                {
                    IBlockBase blockBase = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(offlineObject) as IBlockBase;
                    if (blockBase != null)
                    {
                        // With &=, once a block clears the flag it stays cleared. The break then
                        // ends the scan at that first refusing block.
                        isDownloadable &= blockBase.IsDownloadAllowed;

                        if (!isDownloadable)
                        {
                            break;
                        }
                    }
                }
            }

            // output a error message, if not all blocks are downloadable
            if (isDownloadable)
            {
                return true;
            }

            // The rejection is filed under "NeedCompiles", which must already exist.
            ILoadMessageCategoryLine line = LoadContext.LoadMessageHeadline["NeedCompiles"];
            line.AddMessage(null, "FeedbackBlocklogic", "BL_DOWNLOAD_EDITORPROHIBITION");

            return false;
        }

        /// <summary>
        /// When the device cannot bind at all, any block that still has copy protection binding
        /// configured blocks the download.
        /// </summary>
        internal bool CheckUnsupportedBindingError()
        {
            IEnumerable<IBlockDescription> allBlocks = LoadContext.LoadContextData.OfflineModel.GetAllBlocks();

            // check, if there are some blocks, for which the PLC CPU doesn't support binding.
            // if there are some, where binding is defined --> error
            IMDDPlusServiceDownload deviceMdd = LoadContext.LoadContextData.MddService.DownloadAttributes as IMDDPlusServiceDownload;
            // The cast result is used without a null test, so the download attributes must
            // implement IMDDPlusServiceDownload.
            if (deviceMdd.BindingCapability == BindingOptions.Unsupported)
            {
                foreach (IBlockDescription blockDescription in allBlocks)
                {
                    ICoreObject offlineObject = LoadContext.LoadContextData.OfflineModel.GetOfflineObject(blockDescription.Id);
                    if (offlineObject != null)
                    {
                        IGeneralBindingData generalBindingData = offlineObject.GetAttributeSet<IGeneralBindingData>();

                        // Blocks without binding attributes, or with NoBinding, pass. The first
                        // block with any other mode ends the scan with one message.
                        if (generalBindingData != null &&
                            generalBindingData.CopyProtectionMode != BindingMode.NoBinding)
                        {
                            CreateBindingMessage("BL_ERROR_BINDING_V1", null);
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checks automatic serial-number binding, but only when downloading to a card reader slot.
        /// Downloads without a slot always pass.
        /// </summary>
        internal bool CheckAutoBindingError()
        {
            // if downloading to cardReader, binding should be deactivated.
            // if binding will be downloaded, this is an error
            if (LoadContext.LoadConnection.CardReaderSlot != null)
            {
                IEnumerable<IBlockDescription> allBlocks = LoadContext.LoadContextData.OfflineModel.GetAllBlocks();

                foreach (IBlockDescription blockDescription in allBlocks)
                {
                    ICoreObject offlineObject = LoadContext.LoadContextData.OfflineModel.GetOfflineObject(blockDescription.Id);
                    if (offlineObject != null)
                    {
                        IGeneralBindingData generalBindingData = offlineObject.GetAttributeSet<IGeneralBindingData>();

                        // Only AutomaticWhileCompiling assignment is examined, and blocks with any
                        // other assignment pass.
                        if (generalBindingData != null &&
                            generalBindingData.CopyProtectionAssignment == AssignSerialNumber.AutomaticWhileCompiling)
                        {
                            // check, if on MemCard a SerialNumber is set --> error
                            if (generalBindingData.CopyProtectionMode == BindingMode.OnCard)
                            {
                                CreateBindingMessage("BL_AUTOBINDING_ERROR_ON_MEMCARD", CreateBindingMessageParameters(offlineObject));
                                return false;
                            }
                            else
                            {
                                // check, if the MemCard contains SerialNumber -> if not error
                                if (generalBindingData.CopyProtectionMode == BindingMode.OnSDCard)
                                {
                                    string serialNumber = GetSerialNumberFromSdCard();
                                    if (string.IsNullOrEmpty(serialNumber))
                                    {
                                        CreateBindingMessage("BL_AUTOBINDING_ERROR_ON_INVALIDMEMCARD", CreateBindingMessageParameters(offlineObject));
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Adds a read-only binding message, linked to the offline target, to the expanded
        /// "CheckBeforeDownload" line. A null or empty id adds nothing, and the line is not created
        /// in that case.
        /// </summary>
        internal void CreateBindingMessage(string messageId, string[] parameters)
        {
            if (string.IsNullOrEmpty(messageId))
            {
                return;
            }

            ILoadMessageCategoryLine line = GetOrCreateCheckBeforeDownloadCategoryLine();
            line.ReadOnly = true;
            line.Expanded = true;

            ILoadMessage message = line.AddMessage(LoadContext.LoadConnection.OfflineTarget, "FeedbackBlocklogic", messageId, parameters);
            message.ReadOnly = true;
        }

        /// <summary>
        /// Lists every block that has binding configured but no know-how protection. It always
        /// returns true, so these messages are shown without stopping the download.
        /// </summary>
        internal bool CheckBindingWithoutKnowhowProtection()
        {
            IEnumerable<IBlockDescription> allBlocks = LoadContext.LoadContextData.OfflineModel.GetAllBlocks();

            // nothing to check, if the PLC CPU doesn't support binding
            IMDDPlusServiceDownload deviceMdd = LoadContext.LoadContextData.MddService.DownloadAttributes as IMDDPlusServiceDownload;
            // Devices that cannot bind skip the scan entirely.
            if (deviceMdd.BindingCapability == BindingOptions.Unsupported)
            {
                return true;
            }

            foreach (IBlockDescription blockDescription in allBlocks)
            {
                ICoreObject offlineObject = LoadContext.LoadContextData.OfflineModel.GetOfflineObject(blockDescription.Id);
                if (offlineObject != null)
                {
                    IGeneralBindingData generalBindingData = offlineObject.GetAttributeSet<IGeneralBindingData>();

                    if (generalBindingData != null)
                    {

                        // Read before the mode test but used only in the message text. Its result
                        // is not tested for null.
                        IGeneralBlockSourceData blockSourceData = offlineObject.GetAttributeSet<IGeneralBlockSourceData>();

                        if (generalBindingData.CopyProtectionMode != BindingMode.NoBinding)
                        {
                            ICoreAttributes coreAttributes =
        offlineObject.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;

                            // Only blocks that are fully Unprotected are listed. Other protection
                            // modes pass silently.
                            if (coreAttributes.Protection == ProtectionMode.Unprotected)
                            {
                                ILoadMessageCategoryLine line = GetOrCreateCheckBeforeDownloadCategoryLine();
                                // Four leading spaces indent the entry under its heading. For
                                // example, a block named Motor of type FB with number 12 gives "
                                // Motor [FB12]".
                                string text = string.Format("    {0} [{1}{2}]", coreAttributes.Name, blockSourceData.BlockType, blockSourceData.Number);
                                // PlusDownloadMessage.OnMessageAction is attached so the message
                                // can react when the user acts on it.
                                line.AddMessage(LoadContext.LoadConnection.OfflineTarget, "FeedbackBlocklogic", "BL_BINDING_WITHOUT_KNOWHOW_PROTECTION", new string[] { text }, PlusDownloadMessage.OnMessageAction);
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// When the target does not allow know-how protected download, fails if any block outside
        /// the excluded classes is know-how protected with a password.
        /// </summary>
        internal bool CheckKhpPlcSim()
        {
            // check is only performed for code blocks
            if (LoadContext.PlcDownloadInformation.IsKhpDownloadAllowed)
            {
                return true;
            }

            bool messageFlag = false;
            IEnumerable<IBlockDescription> allBlocks = OfflineModel.GetAllBlocks();

            foreach (IBlockDescription desc in allBlocks)
            {
                // OB, SFC, STEP7 function and step action, transition and macro blocks are
                // excluded. Every other block class is examined.
                if ((desc.Type != BlockClass.OB)
                    && (desc.Type != BlockClass.SFC)
                    && (desc.Type != BlockClass.STEP7Func)
                    && (desc.Type != BlockClass.StepAction)
                    && (desc.Type != BlockClass.StepTransition)
                    && desc.Type != BlockClass.StepMacro)
                {
                    ICoreObject obj = OfflineModel.GetOfflineObject(desc.Id);

                    if (obj != null)
                    {
                        ICoreAttributes coreAttributes = obj.GetCoreAttributes();

                        // Protection alone is not enough to fail. The password must also be
                        // non-empty.
                        if (coreAttributes.Protection == ProtectionMode.KnowHowProtected &&
                            coreAttributes.Password.Length > 0)
                        {
                            // The scan does not stop at the first hit. Every offending block is
                            // logged under the parent message cell, and one summary message
                            // follows.
                            messageFlag = true;
                            MessageCellParameters param = new MessageCellParameters(null,
                                new object[] { PlusDownloadMessage.GetBlockColumnLine(desc) });

                            // Each block is written to the feedback context through the message
                            // path factory's display strategy, not to the category line.
                            LoadContext.MessagePathFactory.FeedbackContext.Log(
                                "FeedbackBlocklogic",
                                "BL_ERROR_KHP_PLCSIM_BLOCK",
                                LoadContext.MessagePathFactory.DisplayStrategy,
                                param,
                                null,
                                LoadContext.ParentMessageCell);
                        }
                    }
                }
            }

            // With no offending block, no category line is created.
            if (!messageFlag)
            {
                return true;
            }

            ILoadMessageCategoryLine line = GetOrCreateCheckBeforeDownloadCategoryLine();
            line.ReadOnly = true;
            line.Expanded = true;

            // add linked feedback message
            line.AddMessage(LoadContext.LoadConnection.OfflineTarget, "FeedbackBlocklogic", "BL_ERROR_KHP_PLCSIM");

            return false;
        }

        /// <summary>
        /// Rejects a download timestamp earlier than the Unix epoch. DateTime comparison uses ticks
        /// only, so the timestamp's Kind does not change the result.
        /// </summary>
        internal bool CheckDownloadTime()
        {
            DateTime origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            if (LoadContext.LoadContextData.DownloadTimestamp < origin)
            {
                ILoadMessageCategoryLine line = GetOrCreateCheckBeforeDownloadCategoryLine();
                line.ReadOnly = true;
                line.Expanded = true;

                // add linked feedback message
                line.AddMessage(LoadContext.LoadConnection.OfflineTarget, "FeedbackBlocklogic", "BL_DOWNLOAD_WRONG_TIME");

                return false;
            }

            return true;
        }

        /// <summary>
        /// Fails when the load data reports that the offline data could not be adapted because of
        /// undo behaviour.
        /// </summary>
        internal bool CheckOfflineDataWasAdapted()
        {
            if (LoadContext.LoadContextData.OfflineDataWasNotAdaptedBecauseOfUndoBehaviour)
            {
                ILoadMessageCategoryLine line = GetOrCreateCheckBeforeDownloadCategoryLine();
                line.ReadOnly = true;
                line.Expanded = true;
                line.AddMessage(LoadContext.LoadConnection.OfflineTarget, "FeedbackBlocklogic", "BL_DOWNLOAD_OFFLINE_DATA_NOT_ADAPTED");

                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the "CheckBeforeDownload" category line, creating it on first use so that every
        /// check adds to a single line. This category is separate from
        /// "CheckBeforeDownloadWithoutInput".
        /// </summary>
        private ILoadMessageCategoryLine GetOrCreateCheckBeforeDownloadCategoryLine()
        {
            ILoadMessageCategoryLine line = LoadContext.LoadMessageHeadline["CheckBeforeDownload"];
            if (null == line)
            {
                line = LoadContext.LoadMessageHeadline.AddCategoryLine(
                    "CheckBeforeDownload",
                    "FeedbackBlocklogic",
                    "CheckBeforeDownload");
            }

            return line;
        }

        /// <summary>
        /// Reads the serial number of the card in the current reader slot. A null or empty serial
        /// number comes back as an empty string, and a missing card reader service throws.
        /// </summary>
        private string GetSerialNumberFromSdCard()
        {
            ICardReaderService cardReaderService = LoadContext.WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.CardReaderService") as ICardReaderService;
            if (cardReaderService == null)
            {
                throw new InvalidOperationException("could not load cardReaderService");
            }

            string serialNumber = string.Empty;
            ICardReaderSlotInfo slotInfo = cardReaderService.GetSlotInfo(LoadContext.LoadConnection.CardReaderSlot);
            // The slot info is used without a null test, so GetSlotInfo must return an object for
            // the slot.
            if (!string.IsNullOrEmpty(slotInfo.SerialNumber))
            {
                int sdKeyLength = 16;
                serialNumber = slotInfo.SerialNumber;
                // PadRight fills with spaces up to 16 characters and never shortens. "ABC" becomes
                // "ABC" followed by 13 spaces, and a 20-character serial number stays 20
                // characters.
                serialNumber = serialNumber.PadRight(sdKeyLength);
            }

            return serialNumber;
        }

        /// <summary>
        /// Builds the two message parameters, the block name and the block type followed by its
        /// number. Each one stays an empty string when its attribute set is missing.
        /// </summary>
        private string[] CreateBindingMessageParameters(ICoreObject offlineObject)
        {
            if (offlineObject == null)
            {
                throw new ArgumentNullException("offlineObject");
            }

            string[] resultParameters = new string[2] { "", "" };

            IGeneralBlockSourceData blockSourceData = offlineObject.GetAttributeSet<IGeneralBlockSourceData>();
            ICoreAttributes coreAttributes = offlineObject.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;

            if (coreAttributes != null)
            {
                resultParameters[0] = coreAttributes.Name;
            }

            if (blockSourceData != null)
            {
                // Type and number are joined with nothing between them. For example, type FB and
                // number 12 give "FB12".
                resultParameters[1] = blockSourceData.BlockType.ToString() + blockSourceData.Number.ToString();
            }

            return resultParameters;
        }
    }
}
