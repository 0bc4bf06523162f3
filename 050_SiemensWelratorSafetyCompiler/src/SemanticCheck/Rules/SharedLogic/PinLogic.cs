using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.FHwcn.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Model.Services.TreeServices.Nodes;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.SharedLogic
{
    /// <summary>
    /// Checks, if a wiring of an instruction is connected to an F-Pin.
    /// This e.g. is used to check for the proper types of none-generic wirings/types of variables, which are connected to an F-Pin (e.g. CycleTime).
    /// </summary>
    class PinLogic
    {
        /// <summary>
        /// Returns false only when at least one wiring of the current node feeds a parameter listed
        /// as standard for its call; in every other case the result is true.
        /// </summary>
        internal bool IsConnectedToFPin(ISemanticContext context)
        {
            IFNode currentNode = context.CurrentNode;

            // Nodes without an identifier, and call nodes themselves, always count as connected to
            // an F-pin.
            if (IsCheckNotNeededForNode(currentNode))
            {
                return true;
            }

            IList<WiringInfo> wiringInfos = context.Analyzer.GetWirings(currentNode);

            // A node with no wirings has nothing to check against, so it is treated as connected
            // to an F-pin.
            if (wiringInfos.Count == 0)
            {
                return true;
            }

            // Stops at the first wiring that feeds a standard parameter; the wirings after it are
            // not checked.
            foreach (var wiringInfo in wiringInfos)
            {
                if (IsWiringConnectedToStandardParameter(context, wiringInfo))
                {
                    return false;
                }
            }

            return true;
        }

        private bool IsWiringConnectedToStandardParameter(ISemanticContext context, WiringInfo wiring)
        {
            // A wiring without a call node, or one whose call has no recorded call info, never
            // counts as a standard parameter.
            if (wiring.CallNode != null && context.Analyzer.CallInfos.TryGetValue(wiring.CallNode, out SemanticCallInfo callInfo))
            {
                // Parameter names are compared for exact, case-sensitive equality.
                if (callInfo.StandardParameters.Any(standardParamName => wiring.Name == standardParamName))
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsCheckNotNeededForNode(IFNode node)
        {
            return !node.HasIdent || node.IsCall;
        }
    }
}
