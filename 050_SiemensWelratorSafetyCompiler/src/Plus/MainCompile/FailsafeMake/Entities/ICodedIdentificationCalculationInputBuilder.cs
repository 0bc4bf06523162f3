/*
 * Declares a builder that reports whether it can handle a given coded identification input, builds
 * a calculation input from a CodedIdentificationBuild value, and receives a set of inputs.
 */
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal interface ICodedIdentificationCalculationInputBuilder
    {
        bool CanHandle(ICodedIdentificationInput codedIdentificationInputKb);
        ICodedIdentificationCalculationInput Build(CodedIdentificationBuild build);
        void SetInputs(ICodedIdentificationCalculationInputs inputs);
    }
}
