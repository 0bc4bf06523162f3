namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;

    /// <summary>
    /// Functional element which represents an input data object which references a simple ident
    /// </summary>
    /// <typeparam name="TSource">Source element of the element</typeparam>
    internal class AttributedLabelFunctionalElement<TSource>
      : AttributedBaseFunctionalElement<TSource>, IBasicBlock<IFunctionalElement>
      where TSource : class, ISourceElement
    {

        #region Fields

        // for future purposes only
        // currently there is never a need to assign a child to an AttributedLabelFunctionalElement
        // labels do not have real children - children are from type node and not floating
        private IList<IFunctionalElement> m_AssignedChildren = null;

        #endregion

        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="AttributedLabelFunctionalElement{TSource}" /> class.
        /// </summary>
        /// <param name="parent">The parent functional element.</param>
        /// <param name="fSignatureFactory">The FSignatureFactory.</param>
        public AttributedLabelFunctionalElement(ICodeBlockFunctionalElement parent, IFSignatureFactory fSignatureFactory)
          : base(parent, fSignatureFactory)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the assigned children.
        /// </summary>
        /// <value>
        /// The assigned children.
        /// </value>
        private IList<IFunctionalElement> AssignedChildren
        {
            // Created on first access, so a label that never receives a child never allocates a
            // list.
            get
            {
                // Only this getter creates the list, and AddChildElement is the only caller, so
                // the list exists exactly when a child has been added at least once.
                if (this.m_AssignedChildren == null)
                    this.m_AssignedChildren = new List<IFunctionalElement>();
                return this.m_AssignedChildren;
            }
        }
        #endregion Properties

        #region AttributedBaseFunctionalElement overrides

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
            // A label is named only through its ident's FE type name, so its name stays stable
            // when code before it is added or removed.
            if (sourceData.HasIdent)
            {
                // The type name goes through GetFProgramWideUniqueName, so two labels whose idents
                // share a type name still get separate names across the program.
                return this.GetFProgramWideUniqueName(sourceData.IdentDataAccess.FETypeName);
            }

            // A label without an ident has no fallback name, so the signature calculation stops
            // here rather than producing an unstable index-based name.
            throw new FunctionalSignatureCalculationException(
              string.Format(
                "LocalDataElement {0} has no ident to create a type based name",
                this.SourceData.GateType));
        }
        #endregion AttributedBaseFunctionalElement overrides

        /// <summary>
        /// Calls the Visualize method of the IVisualizer interface using me as a parameter
        /// </summary>
        /// <param name="visualizer">The visualizer.</param>
        /// <param name="level">The level.</param>
        public override void Visualize(IVisualizer visualizer, int level)
        {
            // This override does no null check on the visualizer, unlike the call and macro
            // elements, so a null visualizer fails at this call.
            visualizer.Visualize(this as BaseFunctionalElement, level);
        }

        #region IBasicBlock<IFunctionalElement> Members

        /// <summary>
        /// Explicit interface member, so children can be added only through an IBasicBlock
        /// reference, never through the class itself.
        /// </summary>
        void IBasicBlock<IFunctionalElement>.AddChildElement(IFunctionalElement child)
        {
            this.AssignedChildren.Add(child);
        }

        #endregion

        #region IEnumerable<IFunctionalElement> Members

        /// <summary>
        /// Both enumerators share InternalGetEnumerator so the typed and the untyped views always
        /// yield the same sequence.
        /// </summary>
        IEnumerator<IFunctionalElement> IEnumerable<IFunctionalElement>.GetEnumerator()
        {
            return this.InternalGetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.InternalGetEnumerator();
        }

        #endregion

        /// <summary>
        /// Reads the field, not the property, so enumerating never allocates the list as a side
        /// effect.
        /// </summary>
        private IEnumerator<IFunctionalElement> InternalGetEnumerator()
        {
            // A label with no added child yields an empty sequence rather than null.
            if (this.m_AssignedChildren != null)
                return this.AssignedChildren.GetEnumerator();

            return Enumerable.Empty<IFunctionalElement>().GetEnumerator();
        }
    }
}
