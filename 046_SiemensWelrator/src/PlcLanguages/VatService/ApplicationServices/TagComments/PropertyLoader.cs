/*
 * Finds the comment property of an operand and wraps it together with its owner, so callers can
 * later check whether the comment still belongs to a live object. Global and structured tag
 * accesses are read as ISimaticStorage through their member with the block-interface comment ID.
 * Simple accesses go through the tag's business logic with the tag comment ID. Both paths end in
 * one container lookup, and most failures along the way return null instead of throwing.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.ApplicationServices.TagComments
{
  using Siemens.Automation.Basics.DataBinding;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
  using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
  using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

  using System;

  internal class PropertyLoader
    : IPropertyLoader
  {
    private IGenericServiceProvider ServiceProvider { get; }

    private const string BisCommentId = "PlcLanguages.BlockInterfaceService.Comment";

    private const string TagCommentId = "Siemens.Automation.DomainServices.StructureProvider.IStructureItem.Comment";

    public PropertyLoader(IGenericServiceProvider serviceProvider)
    {
      if (serviceProvider == null)
      {
        throw new ArgumentNullException(nameof(serviceProvider));
      }

      ServiceProvider = serviceProvider;
    }

    /// <summary>
    /// The checks run in order, so an operand that implements more than one of these interfaces
    /// takes the first match. An operand that implements none of them gives null.
    /// </summary>
    public IPropertyWrapper LoadCommentAdapterFrom(IOperand operand)
    {
      if (operand == null)
      {
        throw new ArgumentNullException(nameof(operand));
      }

      if (operand is IGlobalAccess globalAccess)
      {
        // If the access is not also an ISimaticStorage, the cast gives null and the overload
        // throws ArgumentNullException.
        return LoadCommentAdapterFrom(globalAccess as ISimaticStorage);
      }

      if (operand is IStructuredTagAccess structAccess)
      {
        return LoadCommentAdapterFrom(structAccess as ISimaticStorage);
      }

      if (operand is ISimpleAccess simpleAccess)
      {
        return LoadCommentAdapterFrom(simpleAccess);
      }

      return null;
    }

    private IPropertyWrapper LoadCommentAdapterFrom(ISimaticStorage simaticStorage)
    {
      if (simaticStorage == null)
      {
        throw new ArgumentNullException(nameof(simaticStorage));
      }

      IMember member = simaticStorage.GetMember();
      // A disposed member returns null here, because PropertyWrapperForBis would reject it.
      if ((member == null) || (member.IsDisposed))
      {
        return null;
      }

      // The member itself acts as the service source for its property container.
      IServiceProvider serviceProvider = member;
      var propertyAdapter = LoadCommentAdapterFrom(serviceProvider, BisCommentId);
      if (propertyAdapter == null)
      {
        return null;
      }

      var propertyWrapper = new PropertyWrapperForBis(propertyAdapter, member);
      return propertyWrapper;
    }

    private IPropertyWrapper LoadCommentAdapterFrom(ISimpleAccess simpleAccess)
    {
      if (simpleAccess == null)
      {
        throw new ArgumentNullException(nameof(simpleAccess));
      }

      Automation.ObjectFrame.ICoreObject tagRef = simpleAccess.TagRef;
      if (tagRef == null)
      {
        return null;
      }

      Automation.DomainServices.IBLTag tag = Businesslogic.VatUtilities.GetTagBusinessLogicFromTagCoreObject(tagRef);
      if (tag == null)
      {
        return null;
      }

      // On the tag path the container is requested for the tag business object itself.
      IPropertyContainer properties = ServiceProvider.GetService<IPropertyContainer>(tag);

      var propertyAdapter = LoadCommentAdapterFrom(properties, TagCommentId);
      if (propertyAdapter == null)
      {
        return null;
      }

      var propertyWrapper = new PropertyWrapperForTags(propertyAdapter, tag);
      return propertyWrapper;
    }

    private IPropertyAdapter LoadCommentAdapterFrom(IServiceProvider serviceProvider, string attributeId)
    {
      if (serviceProvider == null)
      {
        return null;
      }

      IPropertyContainer properties = ServiceProvider.GetService<IPropertyContainer>(serviceProvider);
      return LoadCommentAdapterFrom(properties, attributeId);
    }

    private IPropertyAdapter LoadCommentAdapterFrom(IPropertyContainer properies, string attributeId)
    {
      if (properies == null)
      {
        return null;
      }

      // Contains is checked before the indexer, so a missing attribute returns null.
      if (!properies.Properties.Contains(attributeId))
      {
        return null;
      }

      return properies[attributeId];
    }
  }
}
