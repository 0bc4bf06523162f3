/*
 * Checks each periphery access in the current F-block's code and reports conflicts between the
 * modules it touches and the runtime groups that use them. For each access and each of its block
 * usages, one check counts the distinct runtime groups its modules are used in and gives an error
 * when there is more than one. A second check compares each module's process image partition, read
 * from the hardware configuration, with a fixed value and with the partition allowed for the
 * runtime group's F-OB. Results collect in a per-call list, and the helpers share the context
 * stored in a field.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using IFSynchronousInterruptOrganisationBlock = global::Siemens.Welrator.Safety.Tia.FOM.Export.IFSynchronousInterruptOrganisationBlock;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block
{
    /// <summary>
    ///     When there's a periphery access within more than one runtime group, CheckPeripheryAccessInMultibleRtgs will
    ///     generate a error due to accessing the same module from different runtime groups
    /// </summary>
    internal class CheckPeripheryAccessInMultibleRtgs : ISemanticRule
    {
        /// <summary>
        /// Modules that report this partition number produce no entry in CheckFPip.
        /// </summary>
        private const uint FPip = 33024;
        /// <summary>
        /// Hardware attribute that GetS7PlusPip reads to get each module's partition number.
        /// </summary>
        private const string PipAttributeName = "InputProcessImagePartNumberS7Plus";
        private List<IFeedbackEntry> m_Result;
        private ISemanticContext m_Context;
        private readonly IHwcnBasicsFacade m_HwcnFacade;

        public CheckPeripheryAccessInMultibleRtgs(IHwcnBasicsFacade hwcnFacade)
        {
            m_HwcnFacade = hwcnFacade;
        }

        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            // The code content fetched below depends on this block.
            if (context.CurrentFBlock == null)
            {
                throw new System.ArgumentException("context.CurrentFBlock must not be null!");
            }

            m_Result = new List<IFeedbackEntry>();
            m_Context = context;

            var kopFupContent = m_Context.GetKopFupContent(m_Context.CurrentFBlock);

            // Both checks run once per usage, so one access used in three places can produce three
            // entries of each kind.
            foreach (IPeripheryAccess peripheryAccess in kopFupContent.PlainGlobalAccesses.PeripheryAccesses)
            {
                foreach (IBlockUsages blockUsage in peripheryAccess.Usages)
                {
                    CheckPeripheryAccess(peripheryAccess, blockUsage);
                    CheckFPip(peripheryAccess, blockUsage);
                }
            }

            return m_Result;
        }

        private void CheckPeripheryAccess(IPeripheryAccess peripheryAccess, IBlockUsages blockUsage)
        {
            // Modules are mapped to their runtime groups and duplicate groups are dropped. For
            // example, one module used in groups A and B and another used in B give 2, which is
            // reported; a count of 0 or 1 is not.
            int runtimegroupsGetWriteAccesses = peripheryAccess.UsedModules.SelectMany(m_Context.Analyzer.GetRuntimegroupsModuleIsUsedIn).Distinct().Count();

            if (runtimegroupsGetWriteAccesses > 1)
            {
                string tagName = GetTagName(peripheryAccess, blockUsage);

                IFeedbackEntry entry = FeedbackEntryFactory.CreateFeedbackEntry(
                    m_Context.Analyzer.SemanticCheckHelper.GetCodeBlockFeedbackSection(m_Context, blockUsage),
                    Automation.CommonServices.MessageClass.Error,
                    FeedbackMessage.PeripheryAccessInMultibleRuntimegroupsWithNonMultiplexedModule,
                    blockUsage.UsedInBlock,
                    m_Context.Analyzer.SemanticCheckHelper.GetFeedbackEditorDefinition(blockUsage),
                    tagName);

                m_Result.Add(entry);
            }
        }

        private void CheckFPip(IPeripheryAccess peripheryAccess, IBlockUsages blockUsage)
        {
            foreach (IFModule module in peripheryAccess.UsedModules)
            {
                uint pip = GetS7PlusPip(module);

                // This runs once per module, so an access spanning two non-matching modules yields
                // two entries.
                if (FPip != pip)
                {
                    IFRuntimegroup rtg = m_Context.CurrentPlainTree.Runtimegroup;
                    // The as-cast gives null when the safety main caller is not an organisation
                    // block. Null then takes the error branch, like any OB that is not a
                    // synchronous interrupt OB.
                    IFOrganisationBlock fOb = rtg.MainBlocks.SafetyMainCaller as IFOrganisationBlock;

                    if (fOb is IFSynchronousInterruptOrganisationBlock)
                    {
                        // A synchronous interrupt F-OB gets only a warning, and only when its
                        // allowed partition can be read and differs from the module's. If it
                        // cannot be read, nothing is reported.
                        if (TryGetPipAssignedToFob(fOb, out uint fObPip) && fObPip != pip)
                        {
                            IFeedbackEntry entry = FeedbackEntryFactory.CreateFeedbackEntry(
                                m_Context.Section,
                                Automation.CommonServices.MessageClass.Warning,
                                FeedbackMessage.PeripheryAccessInFobWithNonMatchingOb,
                                blockUsage.UsedInBlock,
                                m_Context.Analyzer.SemanticCheckHelper.GetFeedbackEditorDefinition(blockUsage),
                                GetTagName(peripheryAccess, blockUsage),
                                rtg.RuntimegroupName);

                            m_Result.Add(entry);
                        }
                    }

                    else
                    {
                        IFeedbackEntry entry = FeedbackEntryFactory.CreateFeedbackEntry(
                            m_Context.Section,
                            Automation.CommonServices.MessageClass.Error,
                            FeedbackMessage.PeripheryAccessInMultibleRuntimegroups,
                            blockUsage.UsedInBlock,
                            m_Context.Analyzer.SemanticCheckHelper.GetFeedbackEditorDefinition(blockUsage),
                            GetTagName(peripheryAccess, blockUsage));

                        m_Result.Add(entry);
                    }
                }
            }
        }

        private bool TryGetPipAssignedToFob(IFOrganisationBlock fob, out uint pip)
        {
            // Assigned first so the out value is defined on every return path; callers use it only
            // when the result is true.
            pip = uint.MaxValue;
            var fObDoc = BusinessLogicHelper.GetBlock(fob.ExtractEncapsulatedCoreObject());
            var propertyContainer = ((System.IServiceProvider)fObDoc).GetService(typeof(IPropertyContainer)) as IPropertyContainer;

            if (propertyContainer is null)
            {
                return false;
            }

            var allowedPipAdapter = propertyContainer["PlcLanguages.BlockLogic.Block.AllowedPIP"];

            if (allowedPipAdapter is null)
            {
                return false;
            }

            // This is an unboxing cast, so the stored value must be a boxed uint or the cast
            // throws.
            pip = (uint)allowedPipAdapter.PropertyValue;

            return true;
        }

        private uint GetS7PlusPip(IFModule fModule)
        {
            var configObj = (IConfigObject)m_HwcnFacade.GetConfigObject(fModule.ExtractEncapsulatedCoreObject());

            // The attribute is read as int and then cast to uint for comparison with the partition
            // values.
            return (uint)configObj.AttributeAccess.GetAnyAttribute<int>(PipAttributeName, new AttributeAccessCode(), 0);
        }

        private string GetTagName(IPeripheryAccess peripheryAccess, IBlockUsages blockUsage)
        {
            string tagName = string.Empty;

            // The usage's absolute display string is preferred. An empty string, or an ident of
            // another kind, falls back to the access's variable name.
            if (blockUsage.Ident is ISimpleAccessWrapper ident)
            {
                tagName = ident.AbsDispString;
            }

            if (string.IsNullOrEmpty(tagName))
            {
                tagName = peripheryAccess.VariableName;
            }

            return tagName;
        }
    }
}
