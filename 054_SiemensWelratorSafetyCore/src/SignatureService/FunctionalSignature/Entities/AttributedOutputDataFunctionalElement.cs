namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
    using Siemens.Welrator.Safety.Interface.FOM;

    /// <summary>
    /// Functional element which represents an output data object which references a simple ident
    /// </summary>
    /// <typeparam name="TSource">Source element of the element</typeparam>
    internal class AttributedOutputDataFunctionalElement<TSource>
      : AttributedReferenceObjectOwnerFunctionalElement<TSource>, IIOModuleUsage
      where TSource : class, ISourceElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttributedOutputDataFunctionalElement{TSource}" /> class.
        /// </summary>
        /// <param name="parent">The parent functional element.</param>
        /// <param name="fSignatureFactory">The FSignatureFactory.</param>
        public AttributedOutputDataFunctionalElement(ICodeBlockFunctionalElement parent, IFSignatureFactory fSignatureFactory)
          : base(parent, fSignatureFactory)
        {
        }

  /// <summary>
  /// find a type specfication as name for a functional element
  /// Normally the name of a FE is derived from the name of its block and its index within the block
  /// To keep the FSignature stable even if side effect code is added or removed the names of FEs shall
  /// only depend on things with no impact to the functional behavior
  /// So the name - or more precisely type specification - of a FE is chosen with the following priority:
  /// - connected global variable name (GateType.GlobalDataAccess) (not FALLBACK_DATA_TYPE_NAME or TYPE.... 
  ///   these will never be obtained by calling GetTypeSpecificationName)
  /// - "NEUTRAL"
  /// - "UNDEFINED" fallback
  /// A type specification name shall only contain alphanumeric chars - any other char shall be converted to '_'
  /// </summary>
  /// <param name="sourceData">the source data as defined by byte 2,3 in docu</param>
  /// <returns>
  /// string containing the FSignature compatible type specification name
  /// </returns>
        protected override string GetTypeSpecificationName(TSource sourceData)
        {
            // With an ident, the name comes from the variable name, made unique across the whole
            // program.
            if (sourceData.HasIdent)
            {
                return this.GetFProgramWideUniqueName(sourceData.IdentDataAccess.VariableName);
            }
            // Without an ident, the gate type is the fallback, so all ident-less outputs of one
            // gate type share one type specification name.
            return sourceData.GateType.ToString();
        }

        /// <summary>
        /// Calls the Visualize method of the IVisualizer interface using me as a parameter
        /// </summary>
        /// <param name="visualizer">The visualizer.</param>
        /// <param name="level">The level.</param>
        public override void Visualize(IVisualizer visualizer, int level)
        {
            if (visualizer == null)
                throw new ArgumentNullException("visualizer");

            visualizer.Visualize(this as BaseFunctionalElement, level);
        }

        /// <summary>
        /// True only when an ident exists, it is a simple access and it addresses F-periphery; the
        /// checks run in that order, so the cast runs only after IsSimpleAccess is true.
        /// </summary>
        bool IIOModuleUsage.UsesFModule
        {
            get
            {
                return this.SourceData.HasIdent &&
                       this.SourceData.IdentDataAccess.IsSimpleAccess &&
                       (this.SourceData.IdentDataAccess as ISimpleAccessIdentDataAccess).IsFPeriphery;
            }
        }

        /// <summary>
        /// Holds at most one module and uses the same three checks as UsesFModule, so the two
        /// members always agree.
        /// </summary>
        IEnumerable<IFModule> IIOModuleUsage.UsedFModules
        {
            get
            {
                if (this.SourceData.HasIdent &&
                  this.SourceData.IdentDataAccess.IsSimpleAccess &&
                  (this.SourceData.IdentDataAccess as ISimpleAccessIdentDataAccess).IsFPeriphery)
                    return new List<IFModule>() { (this.SourceData.IdentDataAccess as ISimpleAccessIdentDataAccess).UsedFModule };
                // Returns an empty sequence, never null, when no F-module is used.
                return Enumerable.Empty<IFModule>();
            }
        }
    }
}
