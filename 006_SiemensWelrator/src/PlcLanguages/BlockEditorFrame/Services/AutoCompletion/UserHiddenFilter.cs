/*
 * Removes IntelliSense candidates whose PLC object carries a true value for the hidden-from-user
 * expando attribute. Any failure along the way (no provider, no resolver, no IIECPLObject, no
 * attribute set or a missing or non-bool attribute) leaves the element visible.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
  /// <summary>
  /// IntelliSense filter that filters out everything that is user-hidden.
  /// </summary>
  internal class UserHiddenFilter : IIntellisenseFilter
  {
    private readonly ISemanticTreeFactory m_SemanticTreeFactory;

    public UserHiddenFilter(ISemanticTreeFactory semanticTreeFactory)
    {
      m_SemanticTreeFactory = semanticTreeFactory ?? throw new ArgumentNullException(nameof(semanticTreeFactory));
    }

    bool IIntellisenseFilter.IsValidElement(IDeclaration declaration)
    {
      if (declaration == null)
      {
        throw new ArgumentNullException(nameof(declaration));
      }

      var declarationDataProvider = m_SemanticTreeFactory.GetDeclarationDataProvider(declaration.DeclarationDataProviderId);
      var businessLogicResolver = declarationDataProvider?.GetService<IBusinessLogicResolver>();
      // When com is null, every later step yields null and the method ends at the final return
      // true.
      var com = businessLogicResolver?.GetBusinessLogic<IIECPLObject>(declaration);

      IGenericAttributeSet extendableAttributes = (IGenericAttributeSet)com?.CoreObject.GetAttributeSet(typeof(ICoreExpandoAttributes), false);
      object attribute = extendableAttributes?.GetAttribute("Siemens.Welrator.FPlus.FEngine.HiddenFromUser");
      // The pattern also rejects a null or non-bool attribute, so only a stored boolean can hide
      // the element.
      if (attribute is bool hiddenFromUser)
      {
        return !hiddenFromUser;
      }
      // Reached when the attribute is absent or unusable.
      return true;
    }
  }
}
