using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.Exceptions;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    /// <summary>
    /// Data element of an input cell.
    /// </summary>
    /// <typeparam name="TSource">The type of the source data element.</typeparam>
    internal class AttributedInputDataFunctionalElement<TSource>
        : AttributedReferenceObjectOwnerFunctionalElement<TSource>, IIOModuleUsage
        where TSource : class, ISourceElement
    {
        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributedInputDataFunctionalElement&lt;TSource&gt;"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="fSignatureFactory">The F signature factory.</param>
        public AttributedInputDataFunctionalElement(ICodeBlockFunctionalElement parent, IFSignatureFactory fSignatureFactory)
            : base(parent, fSignatureFactory)
        {
        }

        #endregion ctor

        #region AttributedReferenceObjectOwnerFunctionalElement (override)

        /// <summary>
        /// Gets the type-specific part of the functional element name. Overrides BaseFunctionalElement.
        /// </summary>
        /// <param name="sourceData">The source information in the analyzer symbol table.</param>
        /// <returns>The type-specific part of the functional element's name.</returns>
        protected override string GetTypeSpecificationName(TSource sourceData)
        {
            // The variable name, not the type name, is made unique across the F-program, so each
            // input cell gets its own element name.
            if (sourceData.HasIdent)
            {
                return GetFProgramWideUniqueName(sourceData.IdentDataAccess.VariableName);
            }

            // An input element without an ident cannot be named and stops the calculation.
            throw new FunctionalSignatureCalculationException($"LocalDataElement {sourceData.GateType} has no ident to create a type based name");
        }

        #endregion AttributedReferenceObjectOwnerFunctionalElement (override)

        #region IIOModuleUsage Members

        /// <summary>
        /// Gets a value indicating whether this instance really uses an FModule. If not, this FModule usage is only simulated, because
        /// a dbState or a dbRead which operates on the fModuleLayout datablock is not a "real" F module usage.
        /// </summary>
        bool IIOModuleUsage.UsesFModule => SourceData.HasIdent
                                           && SourceData.IdentDataAccess.IsSimpleAccess
                                           && ((ISimpleAccessIdentDataAccess)SourceData.IdentDataAccess).IsFPeriphery;

        /// <summary>
        /// Gets the F modules which are really used by this instance.
        /// </summary>
        IEnumerable<IFModule> IIOModuleUsage.UsedFModules
        {
            get
            {
                // Same condition as UsesFModule; the two must stay in step so that a true flag
                // always comes with exactly one module.
                if (SourceData.HasIdent
                    && SourceData.IdentDataAccess.IsSimpleAccess
                    && ((ISimpleAccessIdentDataAccess)SourceData.IdentDataAccess).IsFPeriphery)
                {
                    // A simple F-periphery access refers to exactly one module, so the list always
                    // has one entry.
                    return
                    new List<IFModule>{((ISimpleAccessIdentDataAccess)SourceData.IdentDataAccess).UsedFModule};
                }
                else
                {
                    // All other accesses report no module instead of null.
                    return Enumerable.Empty<IFModule>();
                }
            }
        }
        #endregion IIOModuleUsage Members

        #region Operations

        /// <summary>
        /// Visualizes an AttributedInputDataFunctionalElement using a visualizer.
        /// </summary>
        /// <param name="visualizer">The visualizer which renders the functional element data.</param>
        /// <param name="level">The level of the visualized object within the hierarchy.</param>
        public override void Visualize(IVisualizer visualizer, int level)
        {
            // A null visualizer is rejected here so the failure is an argument error instead of a
            // null dereference.
            if (visualizer == null)
            {
                throw new ArgumentNullException(paramName: nameof(visualizer));
            }

            visualizer.Visualize(this, level);
        }

        #endregion Operations
    }
}
