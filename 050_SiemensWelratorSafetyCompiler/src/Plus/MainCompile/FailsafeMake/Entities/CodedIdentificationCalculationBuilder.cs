/*
 * Builder for module-type coded identifications. The base class checks the type and appends the
 * start values, and this override only supplies a new calculation input from the factory.
 */
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal class CodedIdentificationCalculationBuilder : CodedIdentificationCalculationBuilderBase
    {
        public CodedIdentificationCalculationBuilder(ICodedIdentificationItemFactory identificationFactory)
            : base(CodedIdentificationType.Module, identificationFactory)
        {
        }

        /// <summary>
        /// The build argument is not read here. Everything taken from it is consumed by the base
        /// class's start value collectors after this returns.
        /// </summary>
        protected override ICodedIdentificationCalculationInput OnBuild(CodedIdentificationBuild build)
        {
            return IdentificationFactory.CreateNewCodedIdentificationCalculationInput();
        }
    }
}
