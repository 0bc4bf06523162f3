/*
 * Reports a failure for each place where fail-safe code uses an address in operand range F that
 * overlaps the CPU's configured clock memory byte. Check takes the F-range standard memory
 * accesses from the current block's KOP/FUP content and passes each pairing of access and usage to
 * CheckForbiddenFAccess. That method appends any entries to m_Result, which Check creates anew on
 * every call and then returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.DataSource;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Ident = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block
{
    internal class CheckForbiddenFAccessToClockMarker : ISemanticRule
    {
        #region Members

        /// <summary>
        /// Shared between Check and CheckForbiddenFAccess; each Check call replaces it with a new
        /// list, so a list returned by an earlier call is left unchanged.
        /// </summary>
        private List<IFeedbackEntry> m_Result;
        /// <summary>
        /// Turns the clock memory start address into an address range, so that it can be tested for
        /// overlap with each access.
        /// </summary>
        private readonly IAddressModuleKnowHow m_AddressModuleKnowHow;

        #endregion


        #region Constructor(s)

        public CheckForbiddenFAccessToClockMarker(IAddressModuleKnowHow addressModuleKnowHow)
        {
            // A missing know-how object is rejected at construction rather than failing later
            // inside Check.
            if (addressModuleKnowHow == null)
            {
                throw new ArgumentNullException("addressModuleKnowHow");
            }

            m_AddressModuleKnowHow = addressModuleKnowHow;
        }

        #endregion


        #region ISemanticRule Members

        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            // Precondition: the rule runs only with a current F-block set, because its KOP/FUP
            // content is what gets scanned.
            if (context.CurrentFBlock == null)
            {
                throw new ArgumentException("context.CurrentFBlock must not be null!");
            }

            m_Result = new List<IFeedbackEntry>();

            // Get cpu this block is running on
            IFCpu currentCpu = context.CurrentCpu;

            // Get all marker memory accesses of the current block
            foreach (IMemoryAccess memoryAccess in context.GetKopFupContent(context.CurrentFBlock).PlainGlobalAccesses.StandardMemoryAccesses.Where(
                t => (t.AddressRange.OperandRange == Ident.OperandRange.F)))
            {
                // Each usage site of an access is tested separately, so a single overlapping
                // access can yield several entries, one per using block.
                foreach (IBlockUsages associatedBlockUsage in memoryAccess.Usages)
                {
                    CheckForbiddenFAccess(memoryAccess, associatedBlockUsage, currentCpu, context);
                }
            }
            return m_Result;
        }

        #endregion


        #region Private Methods

        private void CheckForbiddenFAccess(
            IMemoryAccess markerAccess,
            IBlockUsages blockUsage,
            IFCpu fCpu,
            ISemanticContext context)
        {
            // With clock memory disabled there is nothing to collide with, so no entry is
            // produced.
            if (fCpu.IsClockMemoryEnabled)
            {
                uint clockMemoryStartAddress = fCpu.ClockMemoryByte;
                IFailsafeAddressRange markerAccessRange = markerAccess.AddressRange;
                // A bitwise flag test: the usage counts as fail-safe only if its flags include
                // DB_F; other flags set alongside it do not matter.
                var isUsedByFCode = ((blockUsage.Usage & DbMemoryUsage.DB_F) != DbMemoryUsage.NONE);

                // The clock memory is configured, we therefore check if this access is using it
                if (m_AddressModuleKnowHow.GetAddressRange(clockMemoryStartAddress).Overlapping(markerAccessRange) && isUsedByFCode)
                {
                    // Both conditions must hold: the ranges overlap and the usage is fail-safe.
                    // The message carries the using block's name and the clock memory byte address
                    // as text.
                    IFeedbackEntry message = FeedbackEntryFactory.CreateFeedbackEntry(
                        context.Analyzer.SemanticCheckHelper.GetCodeBlockFeedbackSection(context, blockUsage),
                        MessageClass.FAILURE_OCCURED, FeedbackMessage.CPU_CLOCK_ACCESS01, blockUsage.UsedInBlock,
                        context.Analyzer.SemanticCheckHelper.GetFeedbackEditorDefinition(blockUsage), blockUsage.UsedInBlock.Name,
                        clockMemoryStartAddress.ToString());
                    m_Result.Add(message);
                }
            }
        }

        #endregion
    }
}
