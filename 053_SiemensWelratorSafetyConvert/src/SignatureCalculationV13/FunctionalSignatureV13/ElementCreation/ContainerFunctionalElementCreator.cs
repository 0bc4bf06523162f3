/*
 * Turns a logic group's GroupFEType into the container that the group's children are attached to,
 * either by reusing the parent or by creating a new group element. New groups are made by the
 * functional element factory. Each new group is attached to its parent before it is returned.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal class ContainerFunctionalElementCreator : IContainerFunctionalElementCreator
    {
        private const bool OrderRelevant = true;

        private const bool OrderIrrelevant = false;

        /// <summary>
        /// One rule per group type. The no type adds no level and returns the parent itself. The
        /// variant type creates a group whose child order is irrelevant, and the invariant type
        /// creates a group whose child order matters.
        /// </summary>
        private readonly IDictionary<GroupFEType, Func<IFunctionalElementFactory, string, IContainerFunctionalElement, IContainerFunctionalElement>> m_GroupFunctionalElementRules = new Dictionary<GroupFEType, Func<IFunctionalElementFactory, string, IContainerFunctionalElement, IContainerFunctionalElement>>
        {
            {
                GroupFEType.no,
                (IFunctionalElementFactory feFactory, string name, IContainerFunctionalElement parentElement) => parentElement
            },
            {
                GroupFEType.variant,
                (IFunctionalElementFactory feFactory, string name, IContainerFunctionalElement parentElement) => CreateContainerFunctionalElement(feFactory, parentElement, isOrderRelevant: false, name)
            },
            {
                GroupFEType.invariant,
                (IFunctionalElementFactory feFactory, string name, IContainerFunctionalElement parentElement) => CreateContainerFunctionalElement(feFactory, parentElement, isOrderRelevant: true, name)
            }
        };


        public IContainerFunctionalElement GetContainerFunctionalElement(GroupFEType groupFeType, IFunctionalElementFactory functionalElementFactory, string name, IContainerFunctionalElement parentContainerFunctionalElement)
        {
            // A GroupFEType value that is missing from the table makes the dictionary indexer
            // throw KeyNotFoundException.
            return m_GroupFunctionalElementRules[groupFeType](functionalElementFactory, name, parentContainerFunctionalElement);
        }

        private static IContainerFunctionalElement CreateContainerFunctionalElement(IFunctionalElementFactory feFactory, IContainerFunctionalElement parentElement, bool isOrderRelevant, string name)
        {
            IContainerFunctionalElement newElement = feFactory.GetGroupFunctionalElement(parentElement, isOrderRelevant, name);
            // Because the element is attached here, callers receive an element that is already in
            // the tree and must not add it again.
            parentElement.AddChildElement(newElement);
            return newElement;
        }
    }
}
