/*
 * Records one occurrence of an operand in deep text: its start, its length, the operand adapter
 * and the matched text. Accept dispatches the record to the visitor's Visit overload for it.
 */
using System;
using Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal class NextOperandInfo : NextElementInfoBase, INextOperandInfo
    {
        public NextOperandInfo(
            bool isValid,
            int pos, 
            int len, 
            IBrivobexOperandAdapter operand,
            string text)
            : base(isValid, pos, len)
        {
            // Only valid infos need an operand; text is never checked, so it may be null even for
            // a valid info.
            if (operand == null & isValid)
            {
                throw new ArgumentNullException("operand");
            }

            this.Operand = operand;
            this.Text = text;
        }
        
        public override T Accept<T>(INextElementInfoVisitor<T> visitor)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }
            return visitor.Visit(this);
        }
        
        public IBrivobexOperandAdapter Operand { get; }

        public string Text { get; }
    }
}
