/*
 * Defines a base class for tree nodes that own child elements in a container keyed by each child's
 * AccessKey. Children are added through AddChildElement, which numbers each one by insertion
 * order. They can then be looked up by key, enumerated, or handed to a visualizer. The same
 * container instance backs the public Children view, the protected dictionary and the enumerators,
 * so every view reflects later additions.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal abstract class BaseContainerFunctionalElement<TCont, TKey, TElem> : BaseFunctionalElement, IContainerFunctionalElement, IContainerVisualizable,
        IEnumerable<TElem> where TElem : IFunctionalElement
                           where TKey : class
                           where TCont : class, IHybridDictionary<TKey, TElem>, new()
    {
        /// <summary>
        /// This estimate sizes the container at construction and is also reported to visualizers
        /// through IContainerVisualizable.
        /// </summary>
        protected readonly int m_EstimatedChildrenCount;
        private readonly TCont m_Children;

        protected BaseContainerFunctionalElement(IContainerFunctionalElement parentElement, IFSignatureFactory fSignatureFactory, int estimatedChildrenCount = 7)
            : base(parentElement, fSignatureFactory)
        {
            m_EstimatedChildrenCount = estimatedChildrenCount;
            // The new() constraint on TCont is what makes this parameterless construction
            // possible.
            m_Children = new TCont();
            m_Children.SetInitialSize(estimatedChildrenCount);
        }

        public IEnumerable<IFunctionalElement> Children
        {
            // Cast is lazy, so this view re-reads the container on every enumeration and includes
            // children added after it was obtained.
            get { return m_Children.Cast<IFunctionalElement>(); }
        }

        protected IHybridDictionary<TKey, TElem> ChildrenDictionary { get { return m_Children; } }

        protected override IFSignatureValue IdentityValue
        {
            get { return SignatureFactory.GetEmptySignatureValue(); }
        }

        /// <summary>
        /// PositionID is the child count before insertion, so children are numbered 0, 1, 2 in the
        /// order they are added; for example, the third child gets 2. The child must already have
        /// its AccessKey, because that becomes the dictionary key. The explicit casts throw
        /// InvalidCastException if the key is not a TKey or the child is not a TElem.
        /// </summary>
        public virtual uint AddChildElement(IFunctionalElement child)
        {
            child.PositionID = (uint)ChildrenDictionary.Count;
            ChildrenDictionary.Add((TKey)child.AccessKey, (TElem)child);
            return child.PositionID;
        }

        public bool HasChildElement(object identifier)
        {
            return m_Children != null && ChildrenDictionary.ContainsKey((TKey)identifier);
        }

        /// <summary>
        /// An unknown identifier returns null rather than throwing, but an identifier of the wrong
        /// type still fails in the cast to TKey.
        /// </summary>
        public IFunctionalElement GetChildElementByIdentifier(object identifier)
        {
            if (ChildrenDictionary.ContainsKey((TKey)identifier))
                return (IFunctionalElement)ChildrenDictionary[(TKey)identifier];
            return null;
        }

        public IEnumerator<TElem> GetEnumerator()
        {
            return ChildrenDictionary.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ChildrenDictionary.GetEnumerator();
        }

        #region IVisualizable

        int IContainerVisualizable.EstimatedChildrenCount
        {
            get { return m_EstimatedChildrenCount; }
        }

        void IContainerVisualizable.VisualizeChildren(IVisualizer visualizer, int level)
        {
            visualizer.VisualizeChildren(Children, level);
        }

        #endregion
    }
}
