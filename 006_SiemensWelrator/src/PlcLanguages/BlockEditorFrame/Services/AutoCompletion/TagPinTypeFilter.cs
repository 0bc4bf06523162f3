using System;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
  /// <summary>
  /// Filter for Intellisense completion on a block pin.
  /// Passes all PLC tags with a data type equal to the owning pin's data type.
  /// </summary>
  /// <since>V15 SP1</since>
  internal class TagPinTypeFilter : IIntellisenseFilter
  {
    private readonly ISemanticTreeFactory m_SemanticTreeFactory;
    private readonly IPinTypeCollection m_AllowedTypes;

    /// <summary>
    /// If true: UDTs are only allowed to be listed when they are an actual UDT.
    /// </summary>
    /// <remarks>
    /// "Structured" can be some UDT or other structured types.
    /// </remarks>
    private readonly bool m_ShowStructures;

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    /// <param name="showStructures">If true: UDTs are only allowed to be listed when they are an actual UDT. Other data types (STRING, DTL, ...) must be a direct match.</param>
    public TagPinTypeFilter(ISemanticTreeFactory semanticTreeFactory, IPinTypeCollection allowedTypes, bool showStructures)
    {
      m_SemanticTreeFactory = semanticTreeFactory ?? throw new ArgumentNullException(nameof(semanticTreeFactory));
      m_AllowedTypes = allowedTypes ?? throw new ArgumentNullException(nameof(allowedTypes));
      m_ShowStructures = showStructures;
    }

    bool IIntellisenseFilter.IsValidElement(IDeclaration declaration)
    {
      if (declaration == null)
      {
        throw new ArgumentNullException(nameof(declaration));
      }

      var declarationDataProvider = m_SemanticTreeFactory
        .GetDeclarationDataProvider(declaration.DeclarationDataProviderId);
      var businessLogicResolver = declarationDataProvider?.GetService<IBusinessLogicResolver>();

      // Declarations that do not resolve to a tag, such as blocks, always pass this filter.
      var tag = businessLogicResolver?.GetBusinessLogic<IBLTag>(declaration);

      if (tag == null)
      {
        // business logic object not available
        return true;
      }
      
      // The allowed pin types are combined with OR: the first one that matches accepts the tag,
      // and an empty collection rejects every tag.
      foreach (var type in m_AllowedTypes)
      {
        switch (type.TypeClass)
        {
          case TypeClass.UserDefinedType: // UDT
            if (tag.DataTypeName.Equals(type.Name, StringComparison.InvariantCultureIgnoreCase))
            {
              return true;
            }
            break; 
          case TypeClass.Pointer:
            // A pointer pin also accepts tags whose data type is named after TypeClass.Any, in
            // addition to tags of the pointer's own type name.
            string st = TypeClass.Any.ToString();
            if (tag.DataTypeName.Equals(st, StringComparison.InvariantCultureIgnoreCase) || 
                tag.DataTypeName.Equals(type.Name, StringComparison.InvariantCultureIgnoreCase))
            {
              return true;
            }
            break;
          default: // elementary types
              // StructuredInputVariable shows all structured types. This is okay for the DTL, but not for the others.
            string typeName = type.TypeClass == TypeClass.TimeOfDay ? "LTime_Of_Day" : OperandTypeUtilites.AsString(type.TypeClass);
            // With m_ShowStructures set, any structured tag passes at an elementary pin whatever
            // its type name is; && binds before ||.
            if (m_ShowStructures && tag.IsStructured ||
                tag.DataTypeName.Equals(typeName, StringComparison.InvariantCultureIgnoreCase))
            {
              return true;
            }
            break;
        }
      }


      return false;
    }
  }
}
