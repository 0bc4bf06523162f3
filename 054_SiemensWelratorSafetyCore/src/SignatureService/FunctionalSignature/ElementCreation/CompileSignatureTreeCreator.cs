namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Interface.FOM;

    /// <summary>
    /// The tree creator of the compile signature's first stage (CompileSignatureBlFactory hands out no other): the
    /// F-program tree as FETreeCreator builds it, whose code blocks are added without their inner structure, as
    /// compile signature elements beneath the current F-OB, where CompileSignatures reads them back.
    /// </summary>
    internal class CompileSignatureTreeCreator : FETreeCreator, ICompileSignatureTreeCreator
    {
        public CompileSignatureTreeCreator(
            IFunctionalSignatureBlFactory functionalSignatureBlFactory,
            IFunctionalElementFactory feFactory,
            IDependencyResolution dependencyResolution,
            IBlockParser blockParser)
            : base(functionalSignatureBlFactory, feFactory, dependencyResolution, blockParser)
        {
        }

        /// <summary>
        /// Adds a compile signature element of the code block beneath the current F-OB, in the same state as
        /// every other block: an F-OB has to be added first.
        /// </summary>
        public ICompileSignatureCodeBlockFunctionalElement AddCodeBlock(IFCodeBlock sourceBlock)
        {
            CheckForFobAdded();

            var codeBlockFe = FunctionalElementFactory.GetCodeBlockFunctionalElementForCompileSignature(CurrentFob, sourceBlock);
            CurrentFob.AddChildElement(codeBlockFe);
            return codeBlockFe;
        }
    }
}
