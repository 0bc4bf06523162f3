/*
 * Semantic rule that warns about each OPC UA provider configured on the current CPU that no plain
 * tree uses. It starts from the full provider list and removes every provider named in any tree's
 * OPC server supplement. It then emits one warning per provider left over, naming it by its browse
 * name.
 */
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Compiler.SemanticCheck;
using Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Server;

namespace Siemens.Welrator.Safety.OpcUa.Base.Compile
{
    /// <summary>
    /// Semantic check which compares configured Opc Ua providers against the used ones.
    /// </summary>
    internal class IsProviderUnusedCheck :
        ISemanticRule
    {
        private List<IFeedbackEntry> m_Result;
        private ISemanticContext m_Context;

        /// <inheritdoc />
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            // Both the CPU and the plain trees are required; if either is missing, the call is an
            // argument error.
            if (context.CurrentCpu == null)
            {
                throw new System.ArgumentException("context.CurrentCpu must not be null!");
            }

            if (context.PlainTrees == null)
            {
                throw new System.ArgumentException("context.PlainTrees must not be null!");
            }

            m_Context = context;
            m_Result = new List<IFeedbackEntry>();

            List<IFOpcUaProvider> unusedProviders = m_Context.CurrentCpu.FOpcUaProviders().ToList();
            // With no configured providers the trees are not examined and the result is empty.
            if (unusedProviders.Count > 0)
            {
                List<PlainTreeOpcSupplement> supplements =
                    context.PlainTrees
                        .Select(p => p.GetServerSupplement())
                        .ToList();

                // remove the used providers
                foreach (PlainTreeOpcSupplement supplement in supplements)
                {
                    foreach (IFOpcUaProvider usedProvider in supplement.UsedFOpcUaProviders)
                    {
                        // Remove drops one match and returns false for a provider already removed,
                        // so a provider used in several trees causes no problem. Example: with P1,
                        // P2 and P3 configured and trees using P1 and P1, P3, only P2 remains to
                        // warn about.
                        _ = unusedProviders.Remove(usedProvider);
                    }
                }

                // create feedback entries
                foreach (IFOpcUaProvider unusedProvider in unusedProviders)
                {
                    // The provider is cast to IProviderData to get its browse name, so each
                    // leftover provider must implement that interface or the cast throws.
                    IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                        context.Section,
                        MessageClass.kMsgClassWarning,
                        FeedbackMessage.UnusedOpcUaProvider,
                        unusedProvider,
                        ((IProviderData)unusedProvider).BrowseName);

                    m_Result.Add(feedbackEntry);
                }
            }

            return m_Result;
        }
    }
}
