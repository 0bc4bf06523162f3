/*
 * Turns a failsafe BRIVOBEX statement into a tree of failsafe code elements. BuildElement wraps
 * the element infos scanned from the statement's deep text in a forward-looking enumerator, and
 * Convert walks it. At each position, a registered specialisation that claims the current info
 * consumes elements itself; otherwise the info is dispatched through the visitor. Fragments and
 * operands become leaf items, while nested statements recurse back into BuildElementFromStatement.
 * The collected items are wrapped in an item list and then in a code element that carries the
 * statement's type and condition.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    /// <summary>
    /// Builds the <see cref="IFailsafeBrivobexStatementAdapter"/> adapter into an instance of <see cref="ICodeElement"/>
    /// using a <see cref="FirstExpressionCodeElementBuilder"/> for extracting the expression of an `IF` statements and
    /// a <see cref="ICodeElementTreeBuilder"/> for extracting the <see cref="ICodeElement"/> inside the `IF` statements.
    /// </summary>
    internal class CodeElementBuilder : NextElementToCodeElementBase, ISpecializedNextElementToCodeElementRegistry, ICodeElementBuilder, INextElementInfoVisitor<ICodeItem>
    {
        /// <summary>
        /// Searched with SingleOrDefault, so two specialisations that are responsible for the same
        /// element info make conversion throw InvalidOperationException.
        /// </summary>
        private readonly List<ISpecializedNextElementToCodeElement> m_Specialisations = new List<ISpecializedNextElementToCodeElement>();

        public CodeElementBuilder(IBrivobexCodeElementFactory brivobexFactory, IScannerFactory scannerFactory)
            : base(brivobexFactory, scannerFactory)
        {
        }

        /// <summary>
        /// This is a lazy iterator: nothing is read from elementInfos, and even the null check
        /// below does not run, until the result is enumerated.
        /// </summary>
        public override IEnumerable<ICodeItem> Convert(IForwardLookingEnumerator<INextElementInfo> elementInfos)
        {
            if (elementInfos == null)
            {
                throw new ArgumentNullException("elementInfos");
            }

            while (elementInfos.HasElements)
            {
                IEnumerable<ICodeItem> specialisationElements;
                // The specialisation gets the shared enumerator and the loop does not call
                // MoveNext for it, so the loop relies on it advancing past what it consumed;
                // otherwise the same info is offered again.
                if (SpecialisationTakeover(elementInfos, out specialisationElements))
                {
                    foreach (var specialisationElement in specialisationElements)
                    {
                        yield return specialisationElement;
                    }
                }
                else
                {
                    var currentElementInfo = elementInfos.Current;
                    // Visitor dispatch selects one of the three explicit Visit overloads, and a
                    // statement info yields a whole nested sub-element.
                    yield return currentElementInfo.Accept(this);
                    // Because of deferred execution, this advance happens only after the caller
                    // has consumed the yielded item.
                    elementInfos.MoveNext();
                }
            }
        }

        /// <inheridoc />
        public void RegisterSpecialisation(ISpecializedNextElementToCodeElement specialisation)
        {
            if (specialisation == null)
            {
                throw new ArgumentNullException("specialisation");
            }

            // Duplicates are not rejected, and the same instance added twice makes SingleOrDefault
            // throw once it claims an info.
            m_Specialisations.Add(specialisation);
        }

        public IFailsafeCodeElement BuildElement(IFailsafeBrivobexStatementAdapter adapter)
        {
            // The root adapter supplies its own DeepText, while nested statements take theirs from
            // INextStatementInfo.
            return BuildElementFromStatement(adapter, adapter.DeepText);
        }

        #region INextElementInfoVisitor<ICodeItem> Members
        ICodeItem INextElementInfoVisitor<ICodeItem>.Visit(INextFragmentInfo fragmentInfo)
        {
            if (fragmentInfo == null)
            {
                throw new ArgumentNullException("fragmentInfo");
            }
            return BrivobexFactory.CreateFailsafeFragment(fragmentInfo.Fragment);
        }

        ICodeItem INextElementInfoVisitor<ICodeItem>.Visit(INextOperandInfo operandInfo)
        {
            if (operandInfo == null)
            {
                throw new ArgumentNullException("operandInfo");
            }

            // Only the operand's text and Ident are carried into the code operand.
            return BrivobexFactory.CreateFailsafeCodeOperand(operandInfo.Text, operandInfo.Operand.Ident);
        }

        ICodeItem INextElementInfoVisitor<ICodeItem>.Visit(INextStatementInfo statementInfo)
        {
            if (statementInfo == null)
            {
                throw new ArgumentNullException("statementInfo");
            }

            return BuildElementFromStatement(statementInfo.Statement, statementInfo.DeepText);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Uses a <see cref="FirstExpressionCodeElementBuilder"/> to extract the expression of the `if` statements and
        /// a <see cref="ICodeElementTreeBuilder"/> to extract the child <see cref="ICodeElement"/> of the statements.
        /// </summary>
        /// <returns><see cref="IFailsafeCodeElement"/> representing the `IF` statements</returns>
        private IFailsafeCodeElement BuildElementFromStatement(IFailsafeBrivobexStatementAdapter statement, string deepText)
        {
            // Convert is lazy, so elements are pulled from the scanner only while its sequence is
            // enumerated, and that must happen before this using block disposes the scanner.
            using (var scanner = GetExtendedElementInfosForStatement(statement, deepText))
            {
                var elements = Convert(scanner);
                var failsafeCodeItemList = BrivobexFactory.CreateFailsafeCodeItemList(elements);

                // The element keeps the statement's type and condition alongside its converted
                // children.
                return BrivobexFactory.CreateFailsafeCodeElement(statement.StatementType, statement.GetCondition, failsafeCodeItemList);
            }
        }

        private IForwardLookingEnumerator<INextElementInfo> GetExtendedElementInfosForStatement(IFailsafeBrivobexStatementAdapter statement, string deepText)
        {
            if (statement == null)
            {
                throw new ArgumentNullException("statement");
            }

            // The factory wraps the raw info sequence so that Convert and every specialisation
            // share one position and can inspect Current.
            return BrivobexFactory.CreateForwardLookingEnumerator(GetElementInfosForStatement(statement, deepText));
        }

        private bool SpecialisationTakeover(IForwardLookingEnumerator<INextElementInfo> elementInfos, out IEnumerable<ICodeItem> specialisationElements)
        {
            var currentElementInfo = elementInfos.Current;
            // Only the current info decides responsibility, and the chosen specialisation may then
            // consume any number of following infos.
            var specialisation = m_Specialisations.SingleOrDefault(x => x.IsResponsibleFor(currentElementInfo));

            if (specialisation != null)
            {
                specialisationElements = specialisation.Convert(elementInfos);
                return true;
            }

            // The caller reads this out value only when the method returns true.
            specialisationElements = null;
            return false;
        }
        #endregion
    }
}
