namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    using System;

    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;

    /// <summary>
    /// Functional Element superclass only for FEs containing reference objects
    /// </summary>
    /// <typeparam name="TSource">Instruction that defines the data access</typeparam>
    internal abstract class AttributedReferenceObjectOwnerFunctionalElement<TSource>
      : AttributedBaseFunctionalElement<TSource>, IReferenceObjectOwner
      where TSource : class, ISourceElement
    {
        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributedReferenceObjectOwnerFunctionalElement{TSource}" /> class.
        /// </summary>
        /// <param name="parent">The parent functional element.</param>
        /// <param name="fSignatureFactory">The FSignatureFactory.</param>
        protected AttributedReferenceObjectOwnerFunctionalElement(ICodeBlockFunctionalElement parent, IFSignatureFactory fSignatureFactory)
      : base(parent, fSignatureFactory)
        {
        }
        #endregion

        #region IReferenceObjectOwner Members

        /// <summary>
        /// Gets a value indicating whether this instance is global.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is global; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsGlobal
        {
            // False whenever source data is missing or has no ident, so this never throws on an
            // element that is not yet initialized.
            get 
            { 
                // Global access and simple access both count as global here.
                return (this.SourceData != null) && 
                       this.SourceData.HasIdent && 
                       (this.SourceData.IdentDataAccess.IsGlobalAccess || this.SourceData.IdentDataAccess.IsSimpleAccess); 
            }
        }

        /// <summary>
        /// Gets the name of the referenced ident e.g. the variable name us was copied to the output.
        /// </summary>
        /// <value>
        /// The name of the reference.
        /// </value>
        public virtual string ReferenceName
        {
            // The reference name is the element's own name, not read from the ident.
            get { return this.Name; }
        }

        /// <summary>
        /// Gets the type of the referenced data e.g. Int, Dint, Bool ...
        /// </summary>
        /// <value>
        /// The type of the referenced data.
        /// </value>
        public virtual UInt32 ReferencedDataType
        {
            // Unlike IsGlobal, this has no null guard; SourceData must be set before it is read.
            get { return this.SourceData.CommonSrcType; }
        }

        /// <summary>
        /// Gets or sets the referenced object which is related to the reference or which the reference represents,
        /// for example the structure called by the direct access of an input.
        /// </summary>
        /// <value>
        /// The referenced object.
        /// </value>
        public virtual IFunctionalElement ReferencedObject { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is functional relevant.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is functional relevant; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsFunctionalRelevant
        {
            // Every reference owner counts as functionally relevant unless a subclass overrides
            // this.
            get { return true; }
        }

        /// <summary>
        /// Gets the type of the reference object.
        /// </summary>
        /// <returns></returns>
        public virtual FunctionalElementType GetReferenceObjectType()
        {
            // Owners report ReferenceObject unless a subclass overrides this.
            return FunctionalElementType.ReferenceObject;
        }

        #endregion IReferenceObjectOwner Members

        /// <summary>
        /// Calls the Visualize method of the IVisualizer interface using me as a parameter
        /// </summary>
        /// <param name="visualizer">The visualizer.</param>
        /// <param name="level">The level.</param>
        public override void Visualize(IVisualizer visualizer, int level)
        {
            visualizer.Visualize(this as BaseFunctionalElement, level);
        }
    }
}
