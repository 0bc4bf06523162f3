using Siemens.Welrator.Safety.Core.Exceptions;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    /// <summary>
    /// Default attributed element.
    /// </summary>
    /// <typeparam name="TSource">The type of the source data element.</typeparam>
    internal class AttributedDefaultFunctionalElement<TSource> : AttributedBaseFunctionalElement<TSource>
        where TSource : class, ISourceElement
    {
        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributedDefaultFunctionalElement&lt;TSource&gt;"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="fSignatureFactory">The F signature factory.</param>
        public AttributedDefaultFunctionalElement(ICodeBlockFunctionalElement parent, IFSignatureFactory fSignatureFactory)
            : base(parent, fSignatureFactory)
        {
        }

        #endregion ctor

        #region AttributedBaseFunctionalElement (override)
        /// <summary>
        /// Gets the type-specific part of the functional element name. Overrides BaseFunctionalElement.
        /// </summary>
        /// <param name="sourceData">The source information in the analyzer symbol table.</param>
        /// <returns>The type-specific part of the functional element's name.</returns>
        protected override string GetTypeSpecificationName(TSource sourceData)
        {
            // The type name is made unique across the F-program, so equal local type names in
            // different blocks do not collide.
            if (sourceData.HasIdent)
            {
                return GetFProgramWideUniqueName(sourceData.IdentDataAccess.FETypeName);
            }

            // The error text uses the SourceData property rather than the parameter, so it reports
            // the element's own gate type.
            throw new FunctionalSignatureCalculationException($"LocalDataElement {SourceData.GateType} has no ident to create a type based name");
        }

        #endregion AttributedBaseFunctionalElement (override)

        #region Operations

        /// <summary>
        /// Visualizes an AttributedDefaultFunctionalElement using a visualizer.
        /// </summary>
        /// <param name="visualizer">The visualizer which renders the functional element data.</param>
        /// <param name="level">The level of the visualized object within the hierarchy.</param>
        public override void Visualize(IVisualizer visualizer, int level)
        {
            // This override has no null check on visualizer.
            visualizer.Visualize(this, level);
        }
        #endregion Operations
    }
}
