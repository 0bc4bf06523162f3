/*
 * Keeps or drops an IntelliSense candidate depending on whether it is accessible from the software
 * unit given at construction. The declaration is resolved to its business logic object through the
 * semantic tree factory, the declaration's data provider and that provider's business logic
 * resolver. Only PLC objects and tags are checked, by the unit access check. Everything else
 * passes, including declarations whose business logic cannot be resolved.
 */
using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
  /// <summary>
  /// Filter for Intellisense completion to remove business logic elements where a unit is not accessible. This checks declarations since it uses the IBlock interface
  /// </summary>
  internal class UnitAccessibleFilter : IIntellisenseFilter
  {
    private readonly ISemanticTreeFactory m_SemanticTreeFactory;
    private readonly ISplSwUnit m_SplSwUnit;
    private IUnitAccessCheck m_UnitAccessCheck;

    public UnitAccessibleFilter(ISemanticTreeFactory semanticTreeFactory, ISplSwUnit splSwUnit, IUnitAccessCheck unitAccessCheck)
    {
      m_SemanticTreeFactory = semanticTreeFactory ?? throw new ArgumentNullException(nameof(semanticTreeFactory));
      m_SplSwUnit = splSwUnit ?? throw new ArgumentNullException(nameof(splSwUnit));
      m_UnitAccessCheck = unitAccessCheck ?? throw new ArgumentNullException(nameof(unitAccessCheck));
    }

    bool IIntellisenseFilter.IsValidElement(IDeclaration declaration)
    {
      if (declaration == null)
      {
        throw new ArgumentNullException(nameof(declaration));
      }

      var declarationDataProvider = m_SemanticTreeFactory.GetDeclarationDataProvider(declaration.DeclarationDataProviderId);
      var businessLogicResolver = declarationDataProvider?.GetService<IBusinessLogicResolver>();
      // Each step of this chain may yield null, and the null propagates to the check below.
      var blockdObject = businessLogicResolver?.GetBusinessLogic<IBusinessLogicObject>(declaration);

      // A declaration that cannot be resolved is not hidden: the filter errs on the side of
      // showing it.
      if (blockdObject == null)
      {
        // unexpectedly the business logic object is not available
        return true;
      }

      // The case order matters: an object implementing both interfaces is checked as an
      // IIECPLObject, so the tag overload is never used for it.
      switch (blockdObject)
      {
        case IIECPLObject iecPlObject: 
          return m_UnitAccessCheck.IsAccessible(m_SplSwUnit, iecPlObject);
        case IBLTag blTag: 
          return m_UnitAccessCheck.IsAccessible(m_SplSwUnit, blTag);
      }

      // Business logic objects of any other type are not subject to unit access and stay in the
      // list.
      return true;
    }
  }
}
