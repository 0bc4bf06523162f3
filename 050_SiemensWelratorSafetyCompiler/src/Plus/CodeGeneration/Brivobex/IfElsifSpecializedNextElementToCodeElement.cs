/*
 * Converts a statement of the configured starter type into a single failsafe code element. The
 * element's contents begin with the code items scanned from that statement's own deep text. They
 * continue with the elements that follow it in the outer stream, up to and including the first
 * target statement, or up to but excluding the first stopper statement. DoConvert is an iterator,
 * so the outer enumerator advances only when the returned sequence is read. Afterwards the
 * enumerator rests on the first element not consumed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex.Factory;
using Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal class IfElsifSpecializedNextElementToCodeElement : SpecializedNextElementToCodeElementBase
    {
        private readonly StatementTypeEnum m_Starter;
        private readonly StatementTypeEnum m_Target;
        private readonly IEnumerable<StatementTypeEnum> m_Stoppers;
        
        public IfElsifSpecializedNextElementToCodeElement(
            IBrivobexCodeElementFactory brivobexFactory,
            IScannerFactory scannerFactory,
            INextElementInfoVisitor<ICodeItem> codeItemBuilder,
            StatementTypeEnum starter,
            StatementTypeEnum target,
            IEnumerable<StatementTypeEnum> stoppers)
            : base(brivobexFactory, scannerFactory, codeItemBuilder)
        {
            if (stoppers == null)
            {
                throw new ArgumentNullException("stoppers");
            }
            m_Starter = starter;
            m_Target = target;
            // Copied into a list so the stopper set is fixed at construction and does not depend
            // on the caller's sequence afterwards.
            m_Stoppers = stoppers.ToList();
        }
        
        protected override IEnumerable<ICodeItem> DoConvert(IForwardLookingEnumerator<INextElementInfo> elementInfos)
        {
            INextStatementInfo elsifElseStatement = (INextStatementInfo) elementInfos.Current;
            IFailsafeCodeItemList codeItemList = PutElsifElseContentsToCodeItemList(elsifElseStatement);
            AddTillTargetOrFirstStopper(elementInfos, codeItemList);
            // The new element takes the starter statement's type and condition, not those of any
            // appended element.
            yield return 
                BrivobexFactory.CreateFailsafeCodeElement(
                    elsifElseStatement.Statement.StatementType, 
                    elsifElseStatement.Statement.GetCondition,
                    codeItemList);
        }
        
        public override bool IsResponsibleFor(INextElementInfo elementToTakeResponsibilityFor)
        {
            INextStatementInfo stmtInfo = elementToTakeResponsibilityFor as INextStatementInfo;
            return stmtInfo != null && stmtInfo.Statement.StatementType == m_Starter;
        }

        private void AddTillTargetOrFirstStopper(IForwardLookingEnumerator<INextElementInfo> elementInfos, IFailsafeCodeItemList itemList)
        {
            bool targetFound = false;
            // Steps past the starter statement, which Convert has already checked is Current.
            elementInfos.MoveNext();
            // Fragments and operands are not statements, so statementInfo is null for them and
            // they never stop the loop. A stopper statement is left unconsumed as Current. The
            // target statement is added, and the loop ends once the enumerator has moved past it.
            for (INextStatementInfo statementInfo = elementInfos.Current as INextStatementInfo;
                 elementInfos.HasElements && IsNonstoppingElement(statementInfo) && !targetFound;
                 statementInfo = elementInfos.Current as INextStatementInfo)
            {
                itemList.Add(elementInfos.Current.Accept(CodeItemBuilder));
                targetFound = statementInfo != null && statementInfo.Statement.StatementType == m_Target;
                elementInfos.MoveNext();
            }
        }

        private IFailsafeCodeItemList PutElsifElseContentsToCodeItemList(INextStatementInfo elsifElseStatement)
        {
            IEnumerable<INextElementInfo> scanResult
                = GetElementInfosForStatement(elsifElseStatement.Statement, elsifElseStatement.DeepText);
            return 
                BrivobexFactory.CreateFailsafeCodeItemList(
                    scanResult.Select((x) => x.Accept(CodeItemBuilder)));
        }

        private bool IsNonstoppingElement(INextStatementInfo statementInfo)
        {
            return 
                statementInfo == null 
                || 
                !m_Stoppers.Contains(statementInfo.Statement.StatementType);
        }
    }
}
