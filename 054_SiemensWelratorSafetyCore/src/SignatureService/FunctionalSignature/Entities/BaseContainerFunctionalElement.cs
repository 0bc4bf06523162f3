using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using IContainerVisualizable = Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization.IContainerVisualizable;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    /// <SUMMARY>
    /// Abstract base class for functional elements that contain and use child functionalelements.
    /// Defines methods to access those inner elements as a list and to retrieve
    /// elements by their reference id
    /// </SUMMARY>
    /// <PARAM name="TCont">Specific container type of the children</PARAM>
    /// <PARAM name="TKey">Generic identifier type</PARAM>
    /// <PARAM name="TElem">Generic Functional element type stored in the TCont dictionary</PARAM>
    internal abstract class BaseContainerFunctionalElement<TCont, TKey, TElem> : BaseFunctionalElement, IContainerFunctionalElement, IContainerVisualizable, IEnumerable<TElem> where TCont : class, IHybridDictionary<TKey, TElem>, new() where TKey : class where TElem : IFunctionalElement
    {
        /// <SUMMARY>
        /// Constructor, initializes all elements for functional element capabilities
        /// </SUMMARY>
        /// <PARAM name="parentElement">Parent element of the element to initiliaze</PARAM>
        /// <PARAM name="fSignatureFactory">Factory for FEF Signature Container</PARAM>
        /// <PARAM name="referencesDictionary">Dictionary for containing the inner elements</PARAM>
        /// <PARAM name="estimatedChildrenCount">the estimated count of the containers children</PARAM>
        protected BaseContainerFunctionalElement(IContainerFunctionalElement parentElement, IFSignatureFactory fSignatureFactory, IHybridDictionary<TKey, TElem> referencesDictionary, int estimatedChildrenCount = 7) : base(parentElement, fSignatureFactory)
        {
            // The same count sizes the dictionary and is later reported to the visualizer.
            m_EstimatedChildrenCount = estimatedChildrenCount;
            
            // The cast throws InvalidCastException when the dictionary passed in is not a TCont
            // instance.
            m_Children = (TCont) referencesDictionary;
            m_Children.SetInitialSize(estimatedChildrenCount);
        }

        public IEnumerable<IFunctionalElement> Children
        {
            // The sequence is lazy and follows the dictionary, so later additions show up when it
            // is enumerated.
            get { return m_Children.Cast<IFunctionalElement>(); }
        }

        /// <SUMMARY>
        /// the inner references
        /// </SUMMARY>
        protected IHybridDictionary<TKey, TElem> ChildrenDictionary
        {
            get { return m_Children; }
        }

        public IAdditionalElements AdditionalElements
        {
            // Created on first access, so an element that never asks for additional elements never
            // allocates them.
            get { return m_AdditionalElements ?? (m_AdditionalElements = new AdditionalElements()); }
        }

        #region Public Methods

        /// <SUMMARY>
        /// Adds an functional element to the child collection
        /// </SUMMARY>
        /// <PARAM name="child">the element to add</PARAM>
        /// <RETURNS>the new position of the element in the container</RETURNS>
        public virtual UInt32 AddChildElement(IFunctionalElement child)
        {
            //Hier findet Aufsteigende Indizierung der inneren Elemente statt
            child.PositionID = (UInt32)ChildrenDictionary.Count;
            
            // PositionID is set before Add; if Add throws, for example on a duplicate key, the
            // child keeps that position even though it was never added. AccessKey must be a TKey,
            // or the cast throws.
            ChildrenDictionary.Add((TKey)child.AccessKey, (TElem)child);
            // Positions are the count before adding, so children are numbered 0, 1, 2 and so on,
            // in the order they were added.
            return child.PositionID;
        }

        /// <SUMMARY>
        /// Checks if the element containes a child with the given identifier
        /// </SUMMARY>
        /// <PARAM name="identifier">
        /// The identifier to check.
        /// </PARAM>
        /// <RETURNS>
        /// <CODE>true</CODE>, if it contains a child with the identifier; otherwise false
        /// </RETURNS>
        public bool HasChildElement(object identifier)
        {
            // An identifier that is not a TKey throws InvalidCastException and does not return
            // false; a null identifier casts to null and is passed on to ContainsKey.
            return m_Children != null && ChildrenDictionary.ContainsKey((TKey)identifier);
        }

        /// <SUMMARY>
        /// Finds a child by its identifier
        /// </SUMMARY>
        /// <PARAM name="identifier">
        /// The identifier to search for
        /// </PARAM>
        /// <RETURNS>
        /// The child by identifier, or <CODE>null</CODE> if not found
        /// </RETURNS>
        public IFunctionalElement GetChildElementByIdentifier(object identifier)
        {
            // Looks the key up twice; returns null when the key is absent and throws for a key of
            // the wrong type.
            return ChildrenDictionary.ContainsKey((TKey)identifier) ? (IFunctionalElement)ChildrenDictionary[(TKey)identifier] : null;
        }
        #endregion Public Methods

        #region IEnumerable<TElem> Members

        /// <SUMMARY>
        /// Gets the enum's the child references that are of the generic type.
        /// </SUMMARY>
        /// <RETURNS>The enumerator</RETURNS>
        public IEnumerator<TElem> GetEnumerator()
        {
            return ChildrenDictionary.GetEnumerator();
        }

        #endregion

        #region System.Collections.IEnumerable Members
        /// <SUMMARY>
        /// Gets the enum's the child references
        /// </SUMMARY>
        /// <RETURNS>The enumerator</RETURNS>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ChildrenDictionary.GetEnumerator();
        }
        #endregion

        private readonly TCont m_Children;
        private IAdditionalElements m_AdditionalElements;
        
        #region Visualization

        int IContainerVisualizable.EstimatedChildrenCount
        {
            get { return m_EstimatedChildrenCount; }
        }
        protected readonly int m_EstimatedChildrenCount;
        void IContainerVisualizable.VisualizeChildren(IVisualizer visualizer, int level)
        {
            visualizer.VisualizeChildren(Children, level);
        }

        #endregion
    }
}
