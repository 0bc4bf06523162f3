using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.CommonTypeSystem;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BrivobexPLL;
using Siemens.Welrator.Safety.Compiler.Plus.Factory;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.FPlugin.Forms;
using Siemens.Welrator.Safety.FPlugin.Processes.SafetyProgram.StatementActions;
using Siemens.Welrator.Safety.FPlugin.Runtime.IFWorkingContext.AeMajorVersionDlc;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.SignatureService.Modules;
using Siemens.Welrator.Safety.Interface.UI;
using Siemens.Welrator.Safety.Tia.OnlineService.Caching;
using Siemens.Welrator.Safety.UI;
using Siemens.Welrator.Safety.Utilities.Common;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.FPlugin.Integration.Invocation
{
    /// <summary>
    /// Enables the method invocation using the DotNetMethodInvocation add-in. Specifies methods with a [UsedImplicitly] attribute.
    /// </summary>
    internal partial class MethodInvocation : AbstractDlc, IFailsafeFaultInsertionTest
    {
        [UsedImplicitly]
        public CommandResult RecalculateSiganture(ICommand command)
        {
            // Objects that are not core objects, not blocks or have no loadable binary are skipped
            // without notice.
            var result = new CommandResult { ReturnCode = CommandReturnCodes.Unspecific };
            if (command.CommandObjects != null && command.CommandObjects.Count != 0)
            {
                foreach (var commandObject in command.CommandObjects)
                {
                    if (commandObject is ICoreObject coreObject)
                    {
                        if (coreObject.GetBusinessLogicBlock() is IBlock iBlock)
                        {
                            if (iBlock.LoadableBinary is ILoadableBinary binary)
                            {
                                try
                                {
                                    // A block that fails to recalculate shows a message and does
                                    // not stop the other blocks or change the returned Success.
                                    binary.RecalculateChecksum(true);
                                }
                                catch (System.Exception ex)
                                {
                                    MessageBox.Show("Exception message", ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                        }
                    }
                }

                result.ReturnCode = CommandReturnCodes.Success;
            }

            // An empty or null selection returns Unspecific.
            return result;
        }

        [UsedImplicitly]
        public CommandResult RemoveHmiAccessible(ICommand command)
        {
            var result = CommandReturnCodes.Unspecific;
            try
            {
                if (command.CommandObjects != null && command.CommandObjects.Count != 0)
                {
                    // The blocks are materialised with ToList before any attribute is changed, so
                    // the enumeration is finished before the first write.
                    var blocks = EnumerateBlocksInCommand<IFBlock>(command).ToList();
                    foreach (var block in blocks)
                    {
                        // Blocks without an IStructureItem attribute set are skipped.
                        if (block.ExtractEncapsulatedCoreObject().GetAttributeSet<IStructureItem>() is { } structureItem)
                        {
                            structureItem.HmiVisible = false;
                        }
                    }

                    result = CommandReturnCodes.Success;
                }
            }
            catch (System.OperationCanceledException)
            {
                result = CommandReturnCodes.Cancel;
            }
            catch (System.Exception ex)
            {
                result = CommandReturnCodes.Fault;
                MessageBox.Show("Rolling back changes. Exception message", ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return new CommandResult(result);
        }

        [UsedImplicitly]
        public CommandResult RemoveKHPFromBlock(ICommand command)
        {
            // Runs RemoveKHPFromBlock on each F-block of the command through the shared helper.
            return ExecuteForFBlocks(RemoveKHPFromBlock, command);
        }

        /// <summary>
        /// Takes the know-how protection off each given F-block through the fail-safe know-how protection service;
        /// blocks that are not user know-how protected stay as they are.
        /// </summary>
        private void RemoveKHPFromBlock(params IFBlock[] fBlocks)
        {
            var knowHowProtection = Resolve<Siemens.Welrator.Safety.Interface.KnowHowProtection.IFailsafeKnowHowProtection>();
            foreach (var fBlock in fBlocks)
            {
                knowHowProtection.RemoveKnowHowProtection(fBlock);
            }
        }

        /// <summary>
        /// Runs the action once on all F-blocks of the command (those of a selected CPU or folder, or the selected
        /// blocks). A cancel gives Cancel; any other exception is shown and gives Fault.
        /// </summary>
        private CommandResult ExecuteForFBlocks(System.Action<IFBlock[]> action, ICommand command)
        {
            CommandReturnCodes result;
            try
            {
                action(EnumerateBlocksInCommand<IFBlock>(command).ToArray());
                result = CommandReturnCodes.Success;
            }
            catch (System.OperationCanceledException)
            {
                result = CommandReturnCodes.Cancel;
            }
            catch (System.Exception ex)
            {
                result = CommandReturnCodes.Fault;
                MessageBox.Show("Rolling back changes. Exception message", ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return new CommandResult(result);
        }

        [UsedImplicitly]
        public CommandResult EnableInvalidEnvironmentForCompileWorkflowAddIn(ICommand command)
        {
            // Returns Success without doing anything else.
            return new CommandResult { ReturnCode = CommandReturnCodes.Success };
        }

        [UsedImplicitly]
        public CommandResult SimulateIxrorioNeoPLC(ICommand command)
        {
            var result = CommandReturnCodes.Unspecific;
            try
            {
                // When the selection is not a single valid CPU, nothing is changed and Unspecific
                // is returned.
                if (IsCommandObjectValid<IUnspecificCpu>(command.CommandObjects, out var fCPU))
                {
                    var cpuObject = fCPU.ExtractEncapsulatedCoreObject();
                    // The attribute is added only when it is both absent and the read failed; an
                    // existing value is left untouched, so repeating the command changes nothing.
                    var attributeCode = CoreAttributeAccess.GetAttribute(cpuObject, "IxrorioNeoSafetyPlc",
                        "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData", out var attributeValue);
                    if (attributeValue == null && attributeCode != CoreAttributeAccess.AccessCode.Success)
                    {
                        CoreAttributeAccess.AddAttribute(cpuObject, "IxrorioNeoSafetyPlc", "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData", true);
                    }

                    result = CommandReturnCodes.Success;
                }
            }
            catch (System.Exception ex)
            {
                result = CommandReturnCodes.Fault;
                MessageBox.Show("Rolling back changes. Exception message", ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return new CommandResult(result);
        }

        [UsedImplicitly]
        public CommandResult SimulateFWDTime2Support(ICommand command)
        {
            var result = CommandReturnCodes.Unspecific;
            try
            {
                if (IsCommandObjectValid<IFModule>(command.CommandObjects, out var fModule))
                {
                    var moduleObject = fModule.ExtractEncapsulatedCoreObject();
                    var attributeCode = CoreAttributeAccess.GetAttribute(moduleObject, "Failsafe_F_WD_Time_2_Supported",
                        "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData", out var attributeValue);
                    // First run adds the flag as true; every later run inverts the stored value,
                    // so the command toggles support on and off.
                    if (attributeValue == null && attributeCode != CoreAttributeAccess.AccessCode.Success)
                    {
                        CoreAttributeAccess.AddAttribute(moduleObject, "Failsafe_F_WD_Time_2_Supported", "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData", true);
                    }
                    else if (attributeCode == CoreAttributeAccess.AccessCode.Success)
                    {
                        // The value is read a second time as bool, because the first read's output
                        // is only used for the null test.
                        CoreAttributeAccess.GetAttribute(moduleObject, "Failsafe_F_WD_Time_2_Supported",
                            "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData", out bool timeoutSupported);

                        CoreAttributeAccess.SetAttribute(moduleObject,
                            "Failsafe_F_WD_Time_2_Supported",
                            "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData", !timeoutSupported);
                    }

                    result = CommandReturnCodes.Success;
                }
            }
            catch (System.Exception ex)
            {
                result = CommandReturnCodes.Fault;
                MessageBox.Show("Rolling back changes. Exception message", ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return new CommandResult(result);
        }

        [UsedImplicitly]
        public CommandResult ResetFAttributeOnBinary(ICommand command)
        {
            // Success means only that the selection was not empty; a failed write for a single
            // block does not change the result.
            var returnValue = new CommandResult { ReturnCode = CommandReturnCodes.Unspecific };
            if (command.CommandObjects != null && command.CommandObjects.Count != 0)
            {
                foreach (var commandObject in command.CommandObjects)
                {
                    if (commandObject is ICoreObject coreObject)
                    {
                        if (coreObject.GetBusinessLogicBlock() is IBlock iBlock)
                        {
                            if (iBlock.LoadableBinary is ILoadableBinary binary)
                            {
                                var binaryHeader = binary.Header;
                                // Clears bit 0x40 in header byte 6 and keeps all other bits; for
                                // example 0x61 & ~0x40 gives 0x21. The unchecked cast is needed
                                // because ~0x40 is a negative int.
                                binaryHeader[6] &= unchecked((byte)~0x40);
                                try
                                {
                                    // The header change takes effect only when written back
                                    // together with the unchanged MC7, AddInfo and ASSSB parts; a
                                    // failure shows a message and the loop moves on to the next
                                    // object.
                                    binary.SetBinaryData(binaryHeader, binary.MC7, binary.AddInfo, binary.ASSSB);
                                }
                                catch (System.Exception ex)
                                {
                                    MessageBox.Show("Exception message", ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                        }
                    }
                }

                returnValue.ReturnCode = CommandReturnCodes.Success;
            }

            return returnValue;
        }

        [UsedImplicitly]
        public CommandResult ResetRetainOnBinary(ICommand command)
        {
            var returnValue = new CommandResult { ReturnCode = CommandReturnCodes.Unspecific };
            if (command.CommandObjects != null && command.CommandObjects.Count != 0)
            {
                foreach (var commandObject in command.CommandObjects)
                {
                    if (commandObject is ICoreObject coreObject)
                    {
                        if (coreObject.GetBusinessLogicBlock() is IBlock iBlock)
                        {
                            if (iBlock.LoadableBinary is ILoadableBinary binary)
                            {
                                var binaryHeader = binary.Header;
                                // Clears bit 0x20 in header byte 6; for example 0x61 & ~0x20 gives
                                // 0x41.
                                binaryHeader[6] &= unchecked((byte)~0x20);
                                try
                                {
                                    binary.SetBinaryData(binaryHeader, binary.MC7, binary.AddInfo, binary.ASSSB);
                                }
                                catch (System.Exception ex)
                                {
                                    MessageBox.Show("Exception message", ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                        }
                    }
                }

                returnValue.ReturnCode = CommandReturnCodes.Success;
            }

            return returnValue;
        }

        /// <summary>
        /// This method always returns Unspecific, even after clearing icons.
        /// </summary>
        [UsedImplicitly]
        public CommandResult ResetStatusIcon(ICommand command)
        {
            var returnValue = new CommandResult { ReturnCode = CommandReturnCodes.Unspecific };

            if (command.CommandObjects != null && command.CommandObjects.Count != 0)
            {
                foreach (var commandObject in command.CommandObjects)
                {
                    if (commandObject is ICoreObject coreObject)
                    {
                        if (coreObject.GetService(typeof(Automation.Basics.DataBinding.IPropertyContainer))
                            is Automation.Basics.DataBinding.IPropertyContainer container)
                        {
                            var extraIconProperty = container["ExtraIcon"];
                            if (extraIconProperty != null)
                            {
                                // Setting ExtraIcon to null removes the extra icon; objects that
                                // have no such property are skipped.
                                extraIconProperty.PropertyValue = null;
                            }
                        }
                        else
                        {
                            // A core object without a property container stops the loop and throws
                            // out of the command; icons already cleared stay cleared.
                            throw new System.InvalidOperationException("Couldn't load property container");
                        }
                    }
                }
            }

            return returnValue;
        }

        [UsedImplicitly]
        public CommandResult BRIVOBEXTestMethod(ICommand command)
        {
            var returnValue = new CommandResult { ReturnCode = CommandReturnCodes.Unspecific };

            IDictionary<int, IIdent> variables;

            if (command.CommandObjects != null && command.CommandObjects.Count != 0)
            {
                if (command.CommandObjects[0] is ICoreObject coreObject)
                {
                    // The direct cast throws InvalidCastException if the first object is not an
                    // IBlock; only the first selected object is used.
                    var block = (IBlock)coreObject.GetBusinessLogicBlock();

                    // The ident manager registration stays active only inside this using block,
                    // and the adapter calls must happen while it is active.
                    using (block.IdentManager.Register(IdentManagerRegisterMode.OverwriteActive))
                    {
                        var brivobexAdapter = (ISCLFailsafeFacade)WorkingContext.DlcManager.Load(Constants.DLC_SCLFAILSAFEFACADE);
                        brivobexAdapter.Init(block as ICodeBlock);

                        // Statement indexes 0 to 9999 are queried and the results are discarded,
                        // so the loop only exercises the adapter.
                        for (var i = 0; i < 10000; i++)
                        {
                            // TextId != 8 --> get used variables
                            brivobexAdapter.BRIVOBEXGetVariablesOfStatement(i, out variables);
                        }
                    }
                }
            }

            return returnValue;
        }

        [UsedImplicitly]
        public CommandResult SetFAttributeAll(ICommand command)
        {
            var returnValue = new CommandResult { ReturnCode = CommandReturnCodes.Unspecific };
            if (command.CommandObjects != null && command.CommandObjects.Count != 0)
            {
                foreach (var commandObject in command.CommandObjects)
                {
                    if (commandObject is ICoreObject coreObject)
                    {
                        if (coreObject.GetBusinessLogicBlock() is IBlock iBlock)
                        {
                            try
                            {
                                // Timestamp changes are locked out while the failsafe attribute is
                                // set, so setting it does not update the block's timestamps.
                                using (((IIECPLObject)iBlock).TimeStamps.LockoutChanges())
                                {
                                    ((IBlockBase)iBlock).SetBlockAttribute(BlockAttribute.Failsafe, true);
                                }
                            }
                            catch (System.Exception ex)
                            {
                                MessageBox.Show("Exception message", ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                }

                returnValue.ReturnCode = CommandReturnCodes.Success;
            }

            return returnValue;
        }

        /// <summary>
        /// Zeroes the signatures cached for each selected online F-CPU, first in the online service
        /// cache and then in the UI cache of its safety view.
        /// </summary>
        [UsedImplicitly]
        public CommandResult SetOnlineSignatureInOnlineCacheToZero(ICommand command)
        {
            var returnValue = new CommandResult { ReturnCode = CommandReturnCodes.Unspecific };

            if (command.CommandObjects != null && command.CommandObjects.Count != 0)
            {
                foreach (var commandObject in command.CommandObjects)
                {
                    if (FailsafeObjectFactory.TryCreate(commandObject as ICoreObject, out IFCpu fCpu))
                    {
                        var failsafeOnlineService = Resolve<IFOnlineDlc>()
                                                    .GetOrCreateFailsafeOnlineService(fCpu);

                        // An offline CPU ends the whole command at once with Unspecific, and any
                        // CPUs later in the selection are not processed.
                        if (!failsafeOnlineService.IsAssociatedPlcOnline)
                        {
                            MessageBox.Show("Please select only F-CPU's which are already online.", "Error", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return returnValue;
                        }

                        // The service cache is changed before the view is looked up, so if the
                        // view is missing, the service cache stays zeroed even though the command
                        // reports Unspecific.
                        ManipulateBlCache(failsafeOnlineService);

                        if (!TryGetSafetyView(command, commandObject as ICoreObject, out var safetyView))
                        {
                            MessageBox.Show("The SAE general leaf must be opened.", "Error", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return returnValue;
                        }

                        ManipulateUiCacheAndUpdateSaeUi(safetyView);
                        // Success is set per CPU, so a later non-F-CPU in the selection shows an
                        // error but leaves the code at Success.
                        returnValue.ReturnCode = CommandReturnCodes.Success;
                    }
                    else
                    {
                        MessageBox.Show("Please select only F-CPU's", "Error", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            else
            {
                MessageBox.Show("Please select one or more F-CPU's", "Error", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return returnValue;
        }

        [UsedImplicitly]
        public CommandResult ShowProgramSignatures(ICommand command)
        {
            var returnValue = new CommandResult { ReturnCode = CommandReturnCodes.Unspecific };

            if (command.CommandObjects != null && command.CommandObjects.Count != 0)
            {
                foreach (var commandObject in command.CommandObjects)
                {
                    if (FailsafeObjectFactory.TryCreate(commandObject as ICoreObject, out IFCpu fCpu))
                    {
                        // The form is disposed after its modal dialog closes, once per selected
                        // F-CPU, so several CPUs open one dialog after another.
                        using (var view = new ProgramSignatureViewForm(Resolve<IFailsafeSignatureService>(),
                            Resolve<IFunctionalSignatureFactory>(),
                            Resolve<IPlusCompileBlFactory>(), new DataMemberResolver()))
                        {
                            view.SetPlc(fCpu);
                            view.ShowDialog();
                        }

                        returnValue.ReturnCode = CommandReturnCodes.Success;
                    }
                    else
                    {
                        MessageBox.Show("Please select only F-CPU's", "Error", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            else
            {
                MessageBox.Show("Please select one or more F-CPU's", "Error", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return returnValue;
        }

        /// <summary>
        /// Set Online Cache to Zero
        /// </summary>
        private void ManipulateBlCache(IFailsafeOnlineService onlineService)
        {
            // Reads a private field of the online service by name through reflection, so renaming
            // that field makes the lookup fail at run time rather than at compile time.
            const string cacheFieldName = "m_OnlineServiceCache";
            const string cachedValuesListPropertyName = "CachedValuesList";

            const OnlineServiceCacheAttributes signatureAttributeToManipulate = OnlineServiceCacheAttributes.ModuleSignature;
            // Zero is the value written into every cached module signature.
            const uint signatureValueToSetTo = 0;

            var cache = onlineService
                .GetPrivateField<IOnlineServiceCacheBase>(cacheFieldName);

            // CachedValuesList is non-public and is read by reflection with NonPublic | Instance;
            // the cast assumes this exact dictionary shape, and any other shape throws
            // InvalidCastException.
            var cachedValuesList = (IDictionary<AttributesFilter, IDictionary<OnlineServiceCacheAttributes, object>>)cache
                .GetType().GetProperty(cachedValuesListPropertyName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(cache, null);

            // Values are changed in place while iterating the outer dictionary; only inner entries
            // are written, so the outer collection stays unchanged and the enumeration stays
            // valid.
            foreach (var cacheEntries in cachedValuesList.Values)
            {
                // Only entries that already hold a module signature are overwritten; no key is
                // added, so cache entries without that attribute stay as they are.
                if (cacheEntries.ContainsKey(signatureAttributeToManipulate))
                {
                    // The constant is a uint, so the boxed value stored matches the uint type
                    // other readers of this cache may unbox to.
                    cacheEntries[signatureAttributeToManipulate] = signatureValueToSetTo;
                }
            }
        }

        /// <summary>
        /// Zeroes the overall online signatures held in the signature grid's UI cache, so the
        /// editor shows the manipulated value and not a value cached earlier.
        /// </summary>
        private void ManipulateUiCacheAndUpdateSaeUi(ISafetyView safetyView)
        {
            const string signatureUiCacheFieldName = "m_SignatureUiCacheDictionary";
            const string signatureGridLogicPropertyName = "SignatureGridLogic";
            const string onlinePlusOverallSignatureKey = "OnlinePlusOverallSignature";
            const string onlineClassicOverallSignatureKey = "OnlineClassicOverallSignature";

            const int overallSignatureValueToSetTo = 0;

            // Both the property and the field below are private members found by name; a rename on
            // either class breaks this method at run time.
            var signatureGridLogic = safetyView.GetPrivateProperty<ISignatureGridLogic>(signatureGridLogicPropertyName);

            var guiCache = signatureGridLogic.GetPrivateField<IDictionary<string, int>>(signatureUiCacheFieldName);

            // Each key is written only if present, so a view that never cached one of the two
            // signatures gets no new entry.
            if (guiCache.ContainsKey(onlinePlusOverallSignatureKey))
            {
                guiCache[onlinePlusOverallSignatureKey] = overallSignatureValueToSetTo;
            }

            if (guiCache.ContainsKey(onlineClassicOverallSignatureKey))
            {
                guiCache[onlineClassicOverallSignatureKey] = overallSignatureValueToSetTo;
            }
        }

        /// <summary>
        /// Returns false only when the editor throws KeyNotFoundException for this CPU; any other
        /// exception from GetSafetyView propagates to the caller.
        /// </summary>
        private bool TryGetSafetyView(ICommand command, ICoreObject fCpu, out ISafetyView safetyView)
        {
            const bool curiousNonIntuitiveNeedful = true;
            // The second argument to Load is passed as true; it is kept as a named constant so the
            // flag is not an anonymous literal.
            var editor = (ISafetyEditor)command.WorkingContext.DlcManager.Load(Dlcs.SafetyEditor, curiousNonIntuitiveNeedful);
            safetyView = null;

            try
            {
                safetyView = editor.GetSafetyView(fCpu);
            }
            catch (KeyNotFoundException)
            {
                return false;
            }

            return true;
        }

        [UsedImplicitly]
        public CommandResult SetFAttributeOnBinary(ICommand command)
        {
            var returnValue = new CommandResult { ReturnCode = CommandReturnCodes.Unspecific };
            if (command.CommandObjects != null && command.CommandObjects.Count != 0)
            {
                foreach (var commandObject in command.CommandObjects)
                {
                    if (commandObject is ICoreObject coreObject)
                    {
                        if (coreObject.GetBusinessLogicBlock() is IBlock iBlock)
                        {
                            if (iBlock.LoadableBinary is ILoadableBinary binary)
                            {
                                var binaryHeader = binary.Header;
                                // Sets bit 0x40 in header byte 6, the same bit
                                // ResetFAttributeOnBinary clears; for example 0x21 | 0x40 gives
                                // 0x61.
                                binaryHeader[6] |= 0x40;
                                try
                                {
                                    binary.SetBinaryData(binaryHeader, binary.MC7, binary.AddInfo, binary.ASSSB);
                                }
                                catch (System.Exception ex)
                                {
                                    MessageBox.Show("Exception message", ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                        }
                    }
                }

                returnValue.ReturnCode = CommandReturnCodes.Success;
            }

            return returnValue;
        }
    }
}
