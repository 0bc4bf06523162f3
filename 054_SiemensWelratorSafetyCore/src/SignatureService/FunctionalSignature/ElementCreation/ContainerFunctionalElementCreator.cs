/*
 * Turns a GroupFEType into the container element that later children should attach to.
 * GetContainerFunctionalElement looks up a rule delegate in m_GroupFunctionalElementRules and
 * invokes it. The "no" rule hands back the parent unchanged, so nothing new is created. The
 * variant and invariant rules create a group element through the factory, register it as a child
 * of the parent and return it. They differ only in the order-relevance flag they pass.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
  using System.Collections.Generic;
  using Entities;
  using Entities.Factories;
  using IContainerFunctionalElement = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.IContainerFunctionalElement;
  using IFunctionalElementFactory = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories.IFunctionalElementFactory;

  /// <summary>
  /// Responsible for creation of all created Container-FE (Group logic).
  /// </summary>
  /// <seealso cref="IContainerFunctionalElementCreator" />
  internal class ContainerFunctionalElementCreator : IContainerFunctionalElementCreator
  {
    #region Member variables
    /// <summary>
    /// Named values for the isOrderRelevant argument of CreateContainerFunctionalElement, so each
    /// rule reads as relevant or irrelevant instead of a bare true or false.
    /// </summary>
    private const bool OrderRelevant = true;
    private const bool OrderIrrelevant = false;
    #endregion

    #region Public interface
    public IContainerFunctionalElement GetContainerFunctionalElement(
      GroupFEType groupFeType,
      IFunctionalElementFactory functionalElementFactory,
      string name,
      IContainerFunctionalElement parentContainerFunctionalElement)
    {
      // The dictionary indexer throws KeyNotFoundException for a GroupFEType without a rule. Note
      // that the delegate takes (factory, name, parent) while CreateContainerFunctionalElement
      // takes (factory, parent, flag, name).
      return this.m_GroupFunctionalElementRules[groupFeType](functionalElementFactory, name, parentContainerFunctionalElement);
    }
    #endregion

    #region Private methods
    /// <summary>
    /// parentElement must be non-null here because AddChildElement is called on it; the returned
    /// group is already a child of that parent when the caller receives it.
    /// </summary>
    private static IContainerFunctionalElement CreateContainerFunctionalElement(
      IFunctionalElementFactory feFactory,
      IContainerFunctionalElement parentElement,
      bool isOrderRelevant,
      string name)
    {
      var containerElement = feFactory.GetGroupFunctionalElement(parentElement, isOrderRelevant, name);
      parentElement.AddChildElement(containerElement);

      return containerElement;
    }
    #endregion

    #region Member variables
    /// <summary>
    /// Instance field initializer, so the table is filled before any method can run even though it
    /// is declared after them; the lambdas call only the static creator and capture no instance
    /// state.
    /// </summary>
    private readonly IDictionary<GroupFEType, System.Func<IFunctionalElementFactory, string, IContainerFunctionalElement, IContainerFunctionalElement>> m_GroupFunctionalElementRules = 
      new Dictionary<GroupFEType, System.Func<IFunctionalElementFactory, string, IContainerFunctionalElement, IContainerFunctionalElement>>
      {
        { GroupFEType.no, (feFactory, name, parentElement) => // default
            { return parentElement; } },
        { GroupFEType.variant, (feFactory, name, parentElement) => // alternative, order is not of concern. Source: ControlExpression, default by OB1.2
            { return CreateContainerFunctionalElement(feFactory, parentElement, OrderIrrelevant, name); } },
        { GroupFEType.invariant, (feFactory, name, parentElement) => // parallel, order relevant. Source: ErrEvHandler Tag[Set|Reset|ActValue]
            { return CreateContainerFunctionalElement(feFactory, parentElement, OrderRelevant, name); } }
      };
    #endregion
  }
}
