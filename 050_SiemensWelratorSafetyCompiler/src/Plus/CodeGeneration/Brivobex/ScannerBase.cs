/*
 * Holds the deep text and element info factory shared by the operand and statement scanners,
 * rejecting null for either so derived scanners can use both without further checks.
 */
using System;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal class ScannerBase
    {
        protected string DeepText { get; }

        protected INextElementInfoFactory ElementInfoFactory { get; }

        protected ScannerBase(
            INextElementInfoFactory elementFactory,
            string deepText)
        {
            if (elementFactory == null)
            {
                throw new ArgumentNullException("elementFactory");
            }
            if (deepText == null)
            {
                throw new ArgumentNullException("deepText");
            }

            this.DeepText = deepText;
            this.ElementInfoFactory = elementFactory;
        }
    }
}
