/*
 * Builds nested group containers under a parent container for one instruction block, and places
 * each operation into the group named by its calculation info. A stack of (container, rule) pairs
 * holds the currently open group path. For each operation the stack is unwound to the common root
 * of the open group and the requested group. The groups still missing on the requested rule's path
 * are then created and pushed, and an operation builder from the factory writes into the top
 * container. A rule marked always terminating closes its group right after the operation it
 * received.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Build
{
    class SystemCodeStructureBlockBuilder : ISystemCodeStructureBlockBuilder
    {
        private readonly ISystemCodeStructureBuilderFactory m_SystemCodeStructureBuilderFactory;
        private readonly IFunctionalElementFactory m_FunctionalElementFactory;
        private readonly IGroupRules m_GroupRules;
        private readonly String m_BlockName;
        /// <summary>
        /// Open group path with the outermost group at the bottom; the top is where the next
        /// operation goes. It is recreated on every AddStrucuredFunctionaBlocklElement call, so the
        /// private helpers assume that call has set it up.
        /// </summary>
        private Stack<Tuple<IContainerFunctionalElement, GroupRule>> m_GroupStack;

        public SystemCodeStructureBlockBuilder(ISystemCodeStructureBuilderFactory systemCodeStructureBuilderFactory, IFunctionalElementFactory functionalElementFactory, IGroupRules groupRules, String blockName)
        {
            m_SystemCodeStructureBuilderFactory = systemCodeStructureBuilderFactory ?? throw new ArgumentNullException("systemCodeStructureBuilderFactory");
            m_FunctionalElementFactory = functionalElementFactory ?? throw new ArgumentNullException("functionalElementFactory");
            m_GroupRules = groupRules ?? throw new ArgumentNullException("groupRules");
            // blockName is not checked. It only names the outermost group container.
            m_BlockName = blockName;
        }

        public void AddStrucuredFunctionaBlocklElement(IContainerFunctionalElement parentContainer, IEnumerable<ISystemCodeOperationCalculationInfo> systemCodeOperationCalculationInfos)
        {
            if (parentContainer == null)
            {
                throw new ArgumentNullException("parentContainer");
            }
            if (systemCodeOperationCalculationInfos == null)
            {
                throw new ArgumentNullException("systemCodeOperationCalculationInfos");
            }

            // The outermost group uses the rules' parent rule, but its container is named after
            // the block rather than after the rule.
            GroupRule startGrouprule = m_GroupRules.ParentGroupRule;

            IContainerFunctionalElement startGroupContainer = m_FunctionalElementFactory.GetGroupFunctionalElement(parentContainer, startGrouprule.IsOrderRelevant, m_BlockName);
            parentContainer.AddChildElement(startGroupContainer);

            m_GroupStack = new Stack<Tuple<IContainerFunctionalElement, GroupRule>>();
            m_GroupStack.Push(new Tuple<IContainerFunctionalElement, GroupRule>(startGroupContainer, startGrouprule));
            
            // The infos are materialized once and then processed strictly in sequence, because
            // each operation's placement depends on the stack state left by the one before.
            foreach (ISystemCodeOperationCalculationInfo systemCodeOperationCalculationInfo in systemCodeOperationCalculationInfos.ToList())
            {
                AddOperation(systemCodeOperationCalculationInfo);
            }
        }

        private void AddOperation(ISystemCodeOperationCalculationInfo systemCodeOperationCalculationInfo)
        {
            Tuple<IContainerFunctionalElement, GroupRule> stackElement = GetGroupStackElement(systemCodeOperationCalculationInfo);
            ISystemCodeStructureOperationBuilder systemCodeStructureOperationBuilder = m_SystemCodeStructureBuilderFactory.CreateSystemCodeOperationBuilder(systemCodeOperationCalculationInfo);
            systemCodeStructureOperationBuilder.BuildIn(stackElement.Item1);
            // After an operation lands in an always-terminating group, that group's container is
            // popped, so the next operation is placed starting from the enclosing group.
            if (stackElement.Item2.InstructionIsAlwaysTerminating)
            {
                m_GroupStack.Pop();
            }
        }

        private Tuple<IContainerFunctionalElement, GroupRule> GetGroupStackElement(ISystemCodeOperationCalculationInfo systemCodeOperationCalculationInfo)
        {
            Tuple<IContainerFunctionalElement, GroupRule> groupStackElement = m_GroupStack.Peek();
            // Groups are compared by CodeGroup only. An operation in the same group as the top
            // reuses the open container without creating anything.
            if (groupStackElement.Item2.CodeGroup != systemCodeOperationCalculationInfo.Group)
            {
                GroupRule currentGroupRule = m_GroupRules.GetGroupRule(systemCodeOperationCalculationInfo.Group);
                SystemElreViatemSignatureCodeGroup commonRoot = m_GroupRules.GetCommonRoot(currentGroupRule, groupStackElement.Item2);
                // Example: open path A>B>C and an operation that wants group D with path A>B>D.
                // The common root is B, so C is popped, D is created under B, and D's container
                // becomes the top.
                PopStackTillCommonRoot(commonRoot);
                PushFunctionalElements(commonRoot, currentGroupRule);
                groupStackElement = m_GroupStack.Peek();
            }

            return groupStackElement;
        }

        private void PopStackTillCommonRoot(SystemElreViatemSignatureCodeGroup commonRoot)
        {
            // Pops until the top's group equals the common root. If the root is not on the stack
            // at all, everything is popped and the exception below is raised.
            while (m_GroupStack.Count > 0 && m_GroupStack.Peek().Item2.CodeGroup != commonRoot)
            {
                m_GroupStack.Pop();
            }
        
            if (m_GroupStack.Count == 0)
            {            
                throw new FailsafeException("Our stack is now empty. The group defintions maybe wrong.");
            }
        }

        private void PushFunctionalElements(SystemElreViatemSignatureCodeGroup commonRoot, GroupRule rule)
        {
            // The groups after the common root in the rule's OverallPath are created in that
            // order, each as a child of the current top, and pushed. For path [A,B,D] with root B
            // only D is created. If the root is absent from the path, SkipWhile consumes
            // everything and nothing is pushed.
            foreach (SystemElreViatemSignatureCodeGroup group in rule.OverallPath.SkipWhile(t => t != commonRoot).Skip(1))
            {
                GroupRule groupRule = m_GroupRules.GetGroupRule(group);
                IContainerFunctionalElement parentContainer = m_GroupStack.Peek().Item1;
                IContainerFunctionalElement groupContainer = m_FunctionalElementFactory.GetGroupFunctionalElement(parentContainer, groupRule.IsOrderRelevant, groupRule.CodeGroupName);
                parentContainer.AddChildElement(groupContainer);
                m_GroupStack.Push(new Tuple<IContainerFunctionalElement, GroupRule>(groupContainer, groupRule));
            }
        }
    }
}
