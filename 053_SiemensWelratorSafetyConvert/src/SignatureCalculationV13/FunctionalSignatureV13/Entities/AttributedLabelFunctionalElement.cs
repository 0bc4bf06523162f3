/*
 * Represents a label that also acts as a basic block. Elements added through
 * IBasicBlock.AddChildElement are kept in insertion order and returned when the label is
 * enumerated. The child list is created lazily on the first add, and enumerating before any add
 * yields an empty sequence without creating the list. Identity and type name come from the ident
 * data, as in the default element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal class AttributedLabelFunctionalElement<TSource> : AttributedBaseFunctionalElement<TSource>, IBasicBlock<IFunctionalElement>
        where TSource : class, ISourceElement
    {
        public AttributedLabelFunctionalElement(ICodeBlockFunctionalElement parent, IFSignatureFactory fSignatureFactory) 
            : base(parent, fSignatureFactory)
        {
        }

        /// <summary>
        /// Null until the first child is added. InternalGetEnumerator tests this field directly,
        /// not the property, so that enumerating alone does not create the list.
        /// </summary>
        private IList<IFunctionalElement> m_AssignedChildren;    
        private IList<IFunctionalElement> AssignedChildren
        {
            get
            {
                if (m_AssignedChildren == null)
                {
                    m_AssignedChildren = new List<IFunctionalElement>();
                };
                return m_AssignedChildren;
            }
        }

        protected override Calculation.IFSignatureValue IdentityValue
        {
            get
            {
                if (!SourceData.HasIdent)
                {
                    throw new FunctionalSignatureCalculationException("DefaultElement " + Name + " has no ident to create an identityvalue");
                }
                return SourceData.IdentDataAccess.GetIdentityValue();
            }
        }

        protected override string GetTypeSpecificationName(TSource sourceData)
        {
            if (!sourceData.HasIdent)
            {
                throw new FunctionalSignatureCalculationException(string.Format("LocalDataElement {0} has no ident to create a type based name", SourceData.GateType));
            }
            return GetFProgramWideUniqueName(sourceData.IdentDataAccess.FETypeName);
        }

        public override void Visualize(IVisualizer visualizer, int level)
        {
            visualizer.Visualize(this, level);
        }

        /// <summary>
        /// Neither null nor duplicate children are checked; each call appends, so an element added
        /// twice is enumerated twice.
        /// </summary>
        void IBasicBlock<IFunctionalElement>.AddChildElement(IFunctionalElement child)
        {
            AssignedChildren.Add(child);
        }

        IEnumerator<IFunctionalElement> IEnumerable<IFunctionalElement>.GetEnumerator()
        {
            return InternalGetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return InternalGetEnumerator();
        }

        /// <summary>
        /// Both the generic and non-generic GetEnumerator route here, so the two views of the label
        /// always show the same children.
        /// </summary>
        private IEnumerator<IFunctionalElement> InternalGetEnumerator()
        {
            if (m_AssignedChildren == null)
            {
                return Enumerable.Empty<IFunctionalElement>().GetEnumerator();
            }
            else
            {
                return AssignedChildren.GetEnumerator();
            }
        }
    }
}
