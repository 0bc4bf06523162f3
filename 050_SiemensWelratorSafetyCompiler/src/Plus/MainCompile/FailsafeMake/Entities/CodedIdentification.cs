/*
 * Pairs a set of coded identification signatures with the calculation inputs they belong to. The
 * constructor stores both arguments as given, without null checks, and callers can only read them
 * back.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal class CodedIdentification : ICodedIdentification
    {
        public CodedIdentification(
            ICodedIdentificationSignatures identificationSignatures,
            ICodedIdentificationCalculationInputs identificationCalculationInputs)
        {
            CodedIdentificationSignatures = identificationSignatures;
            CodedIdentificationCalculationInputs = identificationCalculationInputs;
        }

        public ICodedIdentificationSignatures CodedIdentificationSignatures { get; private set; }

        public ICodedIdentificationCalculationInputs CodedIdentificationCalculationInputs { get; private set; }
    }
}
