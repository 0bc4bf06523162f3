/*
 * Describes one code group rule: the group, whether the order of its instructions matters, whether
 * its instructions always terminate, and the chain of groups leading to it. The constructor builds
 * the overall path from the path groups with the rule's own group added last, and GroupRules
 * compares these paths to find a common root. A debugger display shows both chains as
 * slash-separated text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Build
{
    [System.Diagnostics.DebuggerDisplay("{ DebugConvertDisplay() }")]
    internal sealed class GroupRule
    {
        public GroupRule(SystemElreViatemSignatureCodeGroup systemElreViatemSignatureCodeGroup, bool isOrderRelevant, bool instructionIsAlwaysTerminating, IEnumerable<SystemElreViatemSignatureCodeGroup> pathGroups)
        {
            // Null path groups are rejected before any property is set, and this includes an
            // explicit null array passed through the params overload.
            PathGroups = pathGroups ?? throw new ArgumentNullException("pathGroups");
            CodeGroupName = systemElreViatemSignatureCodeGroup.ToString();
            CodeGroup = systemElreViatemSignatureCodeGroup;
            IsOrderRelevant = isOrderRelevant;
            InstructionIsAlwaysTerminating = instructionIsAlwaysTerminating;

            // The list copies the path groups once and appends the own group last, so path groups
            // A, B with code group C give A, B, C.
            var overallPath = new List<SystemElreViatemSignatureCodeGroup>(PathGroups){CodeGroup};
            OverallPath = overallPath;
        }

        /// <summary>
        /// The rule with its path groups listed one by one.
        /// </summary>
        public GroupRule(SystemElreViatemSignatureCodeGroup systemElreViatemSignatureCodeGroup, bool isOrderRelevant, bool instructionIsAlwaysTerminating, params SystemElreViatemSignatureCodeGroup[] pathGroups)
            : this(systemElreViatemSignatureCodeGroup, isOrderRelevant, instructionIsAlwaysTerminating, (IEnumerable<SystemElreViatemSignatureCodeGroup>)pathGroups)
        {
        }

        public bool IsOrderRelevant { get; }

        public bool InstructionIsAlwaysTerminating { get; }

        /// <summary>
        /// This is kept as passed in, so the debugger display enumerates it again rather than using
        /// a copy.
        /// </summary>
        private IEnumerable<SystemElreViatemSignatureCodeGroup> PathGroups { get; }

        public IEnumerable<SystemElreViatemSignatureCodeGroup> OverallPath { get; }

        public SystemElreViatemSignatureCodeGroup CodeGroup { get; }

        public string CodeGroupName { get; }


        [Interface.InternalQuality.Annotations.UsedImplicitly]
        private string DebugConvertDisplay()
        {
            return string.Format(
                                 "CodeGroup={0} IsOrderRelevant={1} InstructionIsAlwaysTerminating={2} Path={3} OverallPath={4}",
                                 CodeGroup,
                                 IsOrderRelevant,
                                 InstructionIsAlwaysTerminating,
                                 PathGroups.Reverse().Aggregate("", (s, t) => t + "/" + s),
                                 OverallPath.Reverse().Aggregate("", (s, t) => t + "/" + s));
        }
    }
}
