using System;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
  /// <summary>
  /// Filter for Intellisense completion to filter out FB/FC elemnts that are derived from other block types. This checks declarations since it uses the IBlock interface.
  /// </summary>
  internal class DerivedFromFilter : IIntellisenseFilter
  {
    private readonly ISemanticTreeFactory m_SemanticTreeFactory;

    public DerivedFromFilter(ISemanticTreeFactory semanticTreeFactory)
    {
      m_SemanticTreeFactory = semanticTreeFactory ?? throw new ArgumentNullException(nameof(semanticTreeFactory));
    }

    bool IIntellisenseFilter.IsValidElement(IDeclaration declaration)
    {
      if (declaration == null)
      {
        throw new ArgumentNullException(nameof(declaration));
      }

      // If any step of this lookup yields null the element is kept, so a missing provider never
      // empties the list.
      var declarationDataProvider = m_SemanticTreeFactory.GetDeclarationDataProvider(declaration.DeclarationDataProviderId);
      var businessLogicResolver = declarationDataProvider?.GetService<IBusinessLogicResolver>();
      var com = businessLogicResolver?.GetBusinessLogic<IIECPLObject>(declaration);

      if (com == null)
      {
        // unexpectedly the com object is not available
        return true;
      }

      // return only block objects which are not derived from other blocks
      return com.CoreObject.GetLinkedObject(Automation.DomainModel.SWObjectData.IsDerivedFrom) == null;
    }
  }
}
