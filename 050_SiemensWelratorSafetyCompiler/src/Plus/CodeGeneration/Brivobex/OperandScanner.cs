/*
 * Finds, for a given position, the earliest occurrence at or after it of any operand used by a
 * statement. The operand list is built lazily on the first GotoNextOperand call, and empty and
 * duplicate texts are dropped. Each operand caches its own next occurrence, so only operands
 * already left behind are searched again. A text match counts only if CheckOperandOccurence
 * accepts it for the operand's regex. An operand with no further accepted match is disposed and
 * never searched again. When no operand remains, CurrentOperand becomes invalid and the list is
 * discarded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal class OperandScanner : ScannerBase, IOperandScanner
    {
        private IList<OperandAndRegex> m_Operands;
        private IList<IBrivobexOperandAdapter> m_ToBeUsedOperands;
        
        public OperandScanner(
            INextElementInfoFactory elementFactory,
            string deepText,
            IFailsafeBrivobexStatementAdapter baseStatement)
            : base(elementFactory, deepText)
        {
            if (baseStatement == null)
            {
                throw new ArgumentNullException("baseStatement");
            }

            m_ToBeUsedOperands = baseStatement.UsedOperands;
            this.CurrentOperand = ElementInfoFactory.CreateOperandInfo(false, 0, 0, null, null);//initial
        }

        private IList<OperandAndRegex> CreateOperandsAndRegexes(IList<IBrivobexOperandAdapter> operands)
        {
            List<OperandAndRegex> ret = new List<OperandAndRegex>();
            var containedTexts = new HashSet<string>();
            // Where is evaluated lazily inside the foreach, so texts added in earlier iterations
            // already filter later items; for operand texts A, B, A only the first A and B are
            // kept.
            foreach (var operand in operands.Where((x) => !string.IsNullOrEmpty(x.Text) && !containedTexts.Contains(x.Text)))
            {
                ret.Add(new OperandAndRegex(operand));
                containedTexts.Add(operand.Text);
            }
            return ret;
        }

        public INextOperandInfo CurrentOperand
        {
            get; private set;
        }
        
        public void GotoNextOperand(int position)
        {
            // Initialization happens once, because afterwards m_ToBeUsedOperands is null; a null
            // UsedOperands list skips it and leaves m_Operands null, so no operand is ever
            // reported.
            if (m_ToBeUsedOperands != null)
            {
                Initialize();
            }
            if (m_Operands == null)
            {
                return; //no operands in this statement
            }
            // The current operand was the earliest occurrence found from an earlier position, and
            // it still lies at or after position, so it remains the answer.
            if (this.CurrentOperand.IsValid && this.CurrentOperand.Position >= position)
            {
                return; //nothing to do
            }

            int nextOperandPos;
            OperandAndRegex nextOperand = FindNextOperand(position, out nextOperandPos);
            if (nextOperand != null)
            {
                this.CurrentOperand = ElementInfoFactory.CreateOperandInfo(true, nextOperandPos, nextOperand.Text.Length, nextOperand.Operand, nextOperand.Text);
            }
            else
            {
                this.CurrentOperand = ElementInfoFactory.CreateOperandInfo(false, 0, 0, null, null);
                // Discarding the list makes every later call return at the null check, with
                // CurrentOperand left invalid.
                m_Operands = null; //all operands have been read
            }
        }

        private void Initialize()
        {
            m_Operands = CreateOperandsAndRegexes(m_ToBeUsedOperands);
            m_ToBeUsedOperands = null;
        }

        private OperandAndRegex FindNextOperand(int position, out int nextOperandPos)
        {
            OperandAndRegex nextOperand = null;
            // Ties keep the operand listed first because the comparison below is strict.
            nextOperandPos = int.MaxValue;
            foreach (var operand in this.m_Operands)
            {
                // NextOccurence starts at Int32.MinValue, so every operand is searched on the
                // first call; after that, only operands whose cached occurrence lies before
                // position are searched again.
                if (operand.NextOccurence < position)
                {
                    FindOperand(operand, position);
                }

                if (operand.NextOccurence < nextOperandPos)
                {
                    nextOperand = operand;
                    nextOperandPos = operand.NextOccurence;
                    // Stopping early leaves later operands with stale occurrences, which a later
                    // call refreshes once they lie behind its position.
                    if (nextOperandPos == position) //we already have the desired element
                    {
                        break;
                    }
                }
            }
            return nextOperand;
        }

        private void FindOperand(OperandAndRegex operand, int position)
        {
            int currentPos = position;
            int index;
            bool found = false;
            if (operand.Regex == null)
            {
                throw new ElementTreeBuilderScanException("operand can not be found again, already disposed.");
            }
            do
            {
                index = this.DeepText.IndexOf(operand.Text, currentPos, StringComparison.Ordinal);
                if (index >= 0)
                {
                    // The search resumes one character after a rejected match, so overlapping
                    // candidates are also tried.
                    currentPos = index + 1;
                    found = index >= 0 && this.DeepText.CheckOperandOccurence(operand.Regex, operand.Text, index);
                }
            }
            while (index >= 0 && !found && currentPos < this.DeepText.Length);
            if (found)
            {
                operand.NextOccurence = index;
            }
            else
            {
                // Disposal sets NextOccurence beyond any position, so FindNextOperand never picks
                // or rescans this operand again.
                operand.Dispose();
            }
        }

        private class OperandAndRegex : IDisposable
        {
            public OperandAndRegex(IBrivobexOperandAdapter operand)
            {
                this.Operand = operand;
                this.Text = this.Operand.Text;
                this.Regex = this.Text.GetOperandOccurenceRegex();
                this.NextOccurence = Int32.MinValue;
            }
            public IBrivobexOperandAdapter Operand { get; }
            public string Text { get; }
            public Regex Regex { get; private set; }
            public int NextOccurence { get; set; }
            public void Dispose()
            {
                this.NextOccurence = int.MaxValue;
                this.Regex = null;
            }
        }
    }
}
