using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider
{
  /// <summary>
  /// Adds unit-aware and type-based filters to the base filter factory. Instances come from
  /// IIntellisenseServiceProvider, and the caller must dispose them. The three unit filters take an
  /// ISplSwUnitAccessibilityCheck, so what they show depends on the access rules between the
  /// context object's unit and other units. Keep the same check instance for a whole session,
  /// because that instance guarantees a true result is not later turned into false. The subtype and
  /// block class filters only show nodes whose value is in the given set. An empty set presumably
  /// shows nothing. Every filter needs the semantic tree factory for the current target.
  /// </summary>
  public interface IIntellisenseFilterFactoryExtended : IIntellisenseFilterFactory
  {
    /// <summary>
    /// Create a IIntellisenseFilter for units block access.
    /// </summary>
    /// <param name="contextObject">context object for the access.</param>
    /// <param name="unitAccessibilityCheck">instance of the unit access check object.</param>
    /// <param name="semanticTreeFactory">Semantic tree factory for given target.</param>
    /// <returns>Created filter.</returns>
    IIntellisenseFilter CreateUnitBlockAccessFilter(IIECPLObject contextObject, ISplSwUnitAccessibilityCheck unitAccessibilityCheck, ISemanticTreeFactory semanticTreeFactory);

    /// <summary>
    /// Create a IIntellisenseFilter for units named tag.
    /// </summary>
    /// <param name="contextObject">context object for the access.</param>
    /// <param name="unitAccessibilityCheck">instance of the unit access check object.</param>
    /// <param name="semanticTreeFactory">Semantic tree factory for given target.</param>
    /// <returns>Created filter.</returns>
    IIntellisenseFilter CreateUnitTagAccessFilter(IIECPLObject contextObject, ISplSwUnitAccessibilityCheck unitAccessibilityCheck, ISemanticTreeFactory semanticTreeFactory);

    /// <summary>
    /// Create a IIntellisenseFilter for units named value type access.
    /// </summary>
    /// <param name="contextObject">context object for the access.</param>
    /// <param name="unitAccessibilityCheck">instance of the unit access check object.</param>
    /// <param name="semanticTreeFactory">Semantic tree factory for given target.</param>
    /// <returns>Created filter.</returns>
    IIntellisenseFilter CreateUnitNamedValueTypeAccessFilter(IIECPLObject contextObject, ISplSwUnitAccessibilityCheck unitAccessibilityCheck, ISemanticTreeFactory semanticTreeFactory);

    /// <summary>
    /// Create a IIntellisenseFilter for only showing specific subtype nodes.
    /// </summary>
    /// <param name="allowedSubTypes">Subtypes to be shown.</param>
    /// <param name="semanticTreeFactory">Semantic tree factory for given target.</param>
    /// <returns>Created filter.</returns>
    IIntellisenseFilter CreateBlockSubTypeFilter(HashSet<string> allowedSubTypes, ISemanticTreeFactory semanticTreeFactory);
    
    /// <summary>
    /// Create a IIntellisenseFilter for only showing specific block class nodes.
    /// </summary>
    /// <param name="allowedBlockClasses">BlockClasses to be shown.</param>
    /// <param name="semanticTreeFactory">Semantic tree factory for given target.</param>
    /// <returns>Created filter.</returns>
    IIntellisenseFilter CreateBlockClassFilter(HashSet<BlockClass> allowedBlockClasses, ISemanticTreeFactory semanticTreeFactory);
  }
}
