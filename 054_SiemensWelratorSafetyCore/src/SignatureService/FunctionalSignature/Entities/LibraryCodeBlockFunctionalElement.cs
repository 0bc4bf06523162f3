namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.SignatureService;

    /// <summary>
    /// Functional element representing the LibraryCodeBlock - <see cref="Interface.FOM.FBlockExtensions.IFLibraryBlock"/>.
    /// </summary>
    internal class LibraryCodeBlockFunctionalElement : BaseFunctionalElement, ILibraryCodeBlockFunctionalElement
    {        
        /// <summary>
        /// Gets or sets the library FBlock for which this FE belong to.
        /// </summary>
        private Interface.FOM.FBlockExtensions.IFLibraryBlock SourceBlock { set; get; }

        /// <summary>
        /// Gets an access key - required for the <see cref="IFunctionalElement"/> interface.
        /// </summary>
        public override object AccessKey => this.Name;

        /// <summary>
        /// Initializes a new instance of the <see cref="LibraryCodeBlockFunctionalElement"/> class.
        /// </summary>
        /// <param name="parent">Parent element to which this FE belongs to.</param>
        /// <param name="fSignatureFactory">Functional signature factory.</param>
        public LibraryCodeBlockFunctionalElement(IContainerFunctionalElement parent, IFSignatureFactory fSignatureFactory) : base(parent, fSignatureFactory)
        {
        }

        /// <summary>
        /// Initializes the library code block functional element.
        /// </summary>
        /// <param name="feType">Functional element type.</param>
        /// <param name="validSignatures">Validity indicator.</param>
        /// <param name="sourceBlock">Source library block.</param>
        public void Initialize(FunctionalElementType feType, SignatureValidity validSignatures, Interface.FOM.FBlockExtensions.IFLibraryBlock sourceBlock)
        {
            // SourceBlock must be set before the base call, because the element name is read from
            // it. A null sourceBlock throws here.
            this.SourceBlock = sourceBlock;
            base.Initialize(feType, validSignatures, this.SourceBlock.Name);
        }

        /// <summary>
        /// Gets the block signature (aka FBlock signature, aka block type signature) for this library block.
        /// </summary>
        public IFSignatureValue BlockSignature => this.GetFElementFSignature(FSignatureType.BlockTypeSignature).SignatureValue;

        /// <summary>
        /// Gets the regular FBlock.
        /// </summary>
        public IFBlock FBlock => this.SourceBlock.FBlock;

        /// <summary>
        /// Get FBlock with Interface (FBlockWithInterface in case of FUBs).
        /// In this FE, it is same as <see cref="GetFBlock"/>.
        /// </summary>
        /// <returns>Regular FBlock.</returns>
        public IFBlock GetFBlockWithInterface()
        {
            // Library blocks have no separate interface block, so this returns the same block as
            // FBlock.
            return this.FBlock;
        }

        /// <summary>
        /// Visualize this FE.
        /// </summary>
        /// <param name="visualizer">Visualizer service.</param>
        /// <param name="level">Current level.</param>
        public override void Visualize(IVisualizer visualizer, int level)
        {
            // Passing this with its static type lets the compiler pick the visualizer overload for
            // library code blocks.
            visualizer.Visualize(this, level);
        }

        /// <summary>
        /// Get the regular FBlock.
        /// </summary>
        /// <returns>Regular FBlock.</returns>
        public IFBlock GetFBlock()
        {
            return this.FBlock;
        }

        /// <summary>
        /// Get the plain FBlock.
        /// If this block doesn't have a shadowed plain block, the regular FBlock is returned.
        /// </summary>
        /// <returns>Plain FBlock or a regular block.</returns>
        public IFBlock GetPlainBlock()
        {
            // Only a coded system block that reports HasPlainBlock yields its plain variant; any
            // other library block falls through to the regular block. If SourceBlock is null, the
            // type test fails and the else branch throws.
            if (this.SourceBlock is Interface.FOM.FBlockExtensions.IFCodedSystemBlock block && block.HasPlainBlock)
            {
                // Returns the FBlock of the plain variant, so callers always get an IFBlock and
                // never the library block wrapper.
                return block.PlainBlock.FBlock;
            }
            else
            {
                return this.SourceBlock.FBlock;
            }
        }
    }
}
