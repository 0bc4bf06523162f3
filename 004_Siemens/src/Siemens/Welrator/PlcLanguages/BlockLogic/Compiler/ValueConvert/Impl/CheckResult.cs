/*
 * Holds the outcome of a conversion check: whether a conversion is needed, whether it can fail,
 * and a delegate that produces the converting code. Convert forwards its arguments, including the
 * ref destination operand, to that delegate, but only when a conversion is necessary.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ValueConvert.Impl
{
    class CheckResult : ICheckResult
    {
        public delegate ISequence ConvertAction(IOperand srcOperand, ref IOperand destOperand, ConversionCodeFlag flags, IConvertCallback convertCallback);

        private readonly CheckResult.ConvertAction m_ConvertAction;

        public bool IsConversionNecessary { get; private set; }

        public bool IsErrorPossible { get; private set; }

        public CheckResult(bool isConversionNecessary, bool isErrorPossible, CheckResult.ConvertAction convertAction)
        {
            if (convertAction == null)
            {
                // A delegate is required even when no conversion is needed, so Convert never
                // invokes null.
                throw new ArgumentNullException("convertAction");
            }
            m_ConvertAction = convertAction;
            IsConversionNecessary = isConversionNecessary;
            IsErrorPossible = isErrorPossible;
        }

        public ISequence Convert(IOperand srcOperand, ref IOperand destOperand, ConversionCodeFlag flags, IConvertCallback convertCallback)
        {
            if (!IsConversionNecessary)
            {
                // Callers must check IsConversionNecessary first, because calling Convert on a
                // result that needs no conversion throws.
                throw new InvalidOperationException("Conversion is not necessary");
            }
            return m_ConvertAction(srcOperand, ref destOperand, flags, convertCallback);
        }
    }
}
