/*
 * Holds the rule for each code group and names one of the rules as the parent rule. Lookups go
 * straight to the supplied map. GetCommonRoot compares the overall paths of two rules, each ending
 * in its own group, to find the deepest group they share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Build
{
    internal class GroupRules : IGroupRules
    {
        private readonly IDictionary<SystemElreViatemSignatureCodeGroup, GroupRule> m_GroupRuleMap;

        public GroupRules(IDictionary<SystemElreViatemSignatureCodeGroup, GroupRule> groupRuleMap, int indexOfParentGroup)
        {
            m_GroupRuleMap = groupRuleMap ?? throw new ArgumentNullException("groupRuleMap");
            // The parent is chosen by its position in the map's enumeration order, so the result
            // depends on how the dictionary orders its entries. An index outside the map throws.
            ParentGroupRule = m_GroupRuleMap.ElementAt(indexOfParentGroup).Value;
        }

        public GroupRule ParentGroupRule { get; }

        public GroupRule GetGroupRule(SystemElreViatemSignatureCodeGroup codeGroup)
        {
            return m_GroupRuleMap[codeGroup];
        }

        public SystemElreViatemSignatureCodeGroup GetCommonRoot(GroupRule targetGroup, GroupRule actualGroup)
        {
            if (targetGroup == null)
            {
                throw new ArgumentNullException("targetGroup");
            }

            if (actualGroup == null)
            {
                throw new ArgumentNullException("actualGroup");
            }

            // The target path is walked from its end toward the root, and the first element also
            // found in the actual path is returned. Target Root, A, B against actual Root, A, C
            // checks B, then A, and returns A.
            foreach (SystemElreViatemSignatureCodeGroup targetElement in targetGroup.OverallPath.Reverse())
            {
                foreach (SystemElreViatemSignatureCodeGroup actualElement in actualGroup.OverallPath.Reverse())
                {
                    if (targetElement == actualElement)
                    {
                        return actualElement;
                    }
                }
            }

            throw new FailsafeException("Cannot find a common root! The group defintions maybe wrong");
        }
    }
}
