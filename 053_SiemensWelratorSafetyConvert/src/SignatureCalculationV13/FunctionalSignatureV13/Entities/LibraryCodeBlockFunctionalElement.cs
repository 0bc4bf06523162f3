using System;

using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using IVisualizer = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization.IVisualizer;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    /// <summary>
    /// A library code block of the F-program: its identity is the library's functional identifier
    /// of the block, looked up by its library part display name (as 054's block-based library
    /// signature part looks a library block up).
    /// </summary>
    internal class LibraryCodeBlockFunctionalElement : BaseFunctionalElement, ILibraryCodeBlockFunctionalElement
    {
        private readonly ILibIdentifierAccessor m_LibIdentifierAccessor;

        private IFLibraryBlock SourceBlock { set; get; }

        public override object AccessKey
        {
            get { return Name; }
        }

        protected override IFSignatureValue IdentityValue
        {
            get { return m_LibIdentifierAccessor.GetLibCallFunctionalIdentifier(SourceBlock.LibraryPartDisplayName); }
        }

        public LibraryCodeBlockFunctionalElement(IContainerFunctionalElement parent, ILibIdentifierAccessor libIdentifierAccessor, IFSignatureFactory fSignatureFactory)
            : base(parent, fSignatureFactory)
        {
            if (libIdentifierAccessor == null)
            {
                throw new ArgumentNullException("libIdentifierAccessor");
            }
            m_LibIdentifierAccessor = libIdentifierAccessor;
        }

        public void Initialize(FunctionalElementType feType, int validSignatures, IFLibraryBlock sourceBlock)
        {
            // SourceBlock is set before the base call, because the element name is read from it.
            SourceBlock = sourceBlock;
            base.Initialize(feType, validSignatures, SourceBlock.Name);
        }

        public IFSignatureValue BlockSignature
        {
            get { return GetFElementFSignature(FSignatureType.BlockTypeSignature).SignatureValue; }
        }

        public IFBlock FBlock
        {
            get { return SourceBlock.FBlock; }
        }

        public override void Visualize(IVisualizer visualizer, int level)
        {
            visualizer.Visualize(this, level);
        }
    }
}
