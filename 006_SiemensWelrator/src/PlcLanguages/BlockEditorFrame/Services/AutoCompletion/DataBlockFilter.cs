using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.Block;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{

  /// <summary>
  /// Intellisense filter that is using the data block information in the semantic model.
  /// </summary>
  internal class DataBlockFilter : IIntellisenseFilter
  {
    /// <summary>
    /// The key the filter is listed under among the intellisense filters of a data block.
    /// </summary>
    internal const string FilterName = "DataBlock";

    /// <summary>
    /// Semantic tree factory used by the Intellisense filter.
    /// </summary>
    private readonly ISemanticTreeFactory m_SemanticTreeFactory;

    /// <summary>
    /// Constructor for the filter.
    /// </summary>
    /// <param name="semanticTreeFactory">Semantic tree factory used by the Intellisense filter.</param>
    internal DataBlockFilter(ISemanticTreeFactory semanticTreeFactory)
    {
      // A null factory fails here at construction instead of on the first lookup in
      // IsValidElement.
      m_SemanticTreeFactory = semanticTreeFactory ?? throw new ArgumentNullException(nameof(semanticTreeFactory));
      // Starts empty, and an empty dictionary makes IsValidElement let every data block through.
      FilterConditionsPerType = new Dictionary<DatablockType, IList<DataBlockFilterCondition>>();
    }

    /// <summary>
    /// Dictionary with a list of available filter conditions per data block type.
    /// </summary>
    public IDictionary<DatablockType, IList<DataBlockFilterCondition>> FilterConditionsPerType { get; }
    
    /// <summary>
    /// Returns a value indicating if an element of the specified type requires that the filter must navigate underneath its top node prior to checking if the element is valid.
    /// </summary>
    /// <param name="type">The type of tree model element to test for validity.</param>
    /// <returns><c>true</c> if this filter (or one of its child filters) must navigate underneath top node prior to check the element is valid; else <c>false</c>.</returns>
    public bool RequiresGoInside(DatablockType type)
    {
      // return true if all the conditions in the conditions list for the specified type require the go inside
      return FilterConditionsPerType.TryGetValue(type, out var conditions) && conditions.All(cond => cond.RequiresGoInside);
    }

    /// <summary>
    /// Returns a value indicating if the element declared at the specified declaration is valid.
    /// </summary>
    /// <param name="declaration">The declaration object of tree model element to test for validity.</param>
    /// <returns><c>true</c> if the element is valid; <c>false</c> if invalid.</returns>
    public bool IsValidElement(IDeclaration declaration)
    {
      if (declaration == null)
      {
        throw new ArgumentNullException(nameof(declaration));
      }

      // Declarations that are not data blocks always pass, so this filter only narrows the data
      // block entries of the list.
      if (!(declaration is IDataBlockDeclaration))
      {
        // not a data block
        return true;
      }

      // Each lookup in this chain may yield null, and any break in it lets the element through at
      // the next check.
      IDeclarationDataProvider declarationDataProvider = m_SemanticTreeFactory.GetDeclarationDataProvider(declaration.DeclarationDataProviderId);
      IBusinessLogicResolver businessLogicResolver = declarationDataProvider?.GetService<IBusinessLogicResolver>();
      var dataBlock = businessLogicResolver?.GetBusinessLogic<IDataBlockInternal>(declaration);

      if (dataBlock == null)
      {
        // business logic object not available
        return true;
      }

      // With no conditions registered the filter is inactive, but once any type has a condition,
      // every data block type without its own entry is rejected.
      if (FilterConditionsPerType.Count == 0)
      {
        // no filter conditions defined
        return true;
      }

      DatablockType type = dataBlock.DatablockType.Type;
      // For example, if only a condition for one data block type was added, a data block of any
      // other type returns false here.
      if (!FilterConditionsPerType.TryGetValue(type, out var filterConditions))
      {
        // no filter condition defined for the data block type
        return false;
      }

      // apply all filter conditions defined for the data blocks type of the element
      return ValidateDataBlock(dataBlock, filterConditions);
    }

    /// <summary>
    /// Adds a new filter condition with the specified parameters
    /// </summary>
    /// <param name="type">Type of the data block that should be filtered.</param>
    /// <param name="requiresGoInside">Parameter that indicates if the data block declarations should be shown or not</param>
    public void AddFilterCondition(DatablockType type, bool requiresGoInside = false)
    {
      // This overload alone still accepts udt; the overloads that take a source criterion reject
      // it.
      if (type == DatablockType.dbUnknown)
      {
        throw new ArgumentException("The parameter type must be a valid type for a data block!");
      }

      // Conditions for the same type accumulate in one list and are never replaced, so adding a
      // duplicate condition has no effect on the result.
      var filterConditionsForType = GetOrAddFilterConditionListForType(type);
      filterConditionsForType.Add(new DataBlockFilterCondition(type, requiresGoInside));
    }

    /// <summary>
    /// Adds a new filter condition with the specified parameters
    /// </summary>
    /// <param name="type">Type of the data block that should be filtered.</param>
    /// <param name="sourceTypeName">Name of the source block from which the DB is instantiated (type DB). This parameter
    /// is used to filter DBs only of specific type. Provide empty value to ignore this condition.</param>
    /// <param name="requiresGoInside">Parameter that indicates if the data block declarations should be shown or not</param>
    public void AddFilterCondition(DatablockType type, string sourceTypeName, bool requiresGoInside = false)
    {
      // An empty or null name leaves SourceTypeName unset in effect, because ValidateCondition
      // skips the name check for it.
      if (type == DatablockType.dbUnknown || type == DatablockType.udt)
      {
        throw new ArgumentException("The parameter type must be a valid type for a data block!");
      }

      var filterConditionsForType = GetOrAddFilterConditionListForType(type);
      DataBlockFilterCondition condition = new DataBlockFilterCondition(type, requiresGoInside) { SourceTypeName = sourceTypeName };
      filterConditionsForType.Add(condition);
    }

    /// <summary>
    /// Adds a new filter condition with the specified parameters
    /// </summary>
    /// <param name="type">Type of the data block that should be filtered.</param>
    /// <param name="sourceType">Source type from which the DB is instantiated (type DB). This parameter
    /// is used to filter DBs only of specific type. Provide <see cref="BlockClass.Invalid"/> to ignore this condition.</param>
    /// <param name="requiresGoInside">Parameter that indicates if the data block declarations should be shown or not</param>
    public void AddFilterCondition(DatablockType type, BlockClass sourceType, bool requiresGoInside = false)
    {
      // Passing BlockClass.Invalid makes this condition behave like the overload without a source
      // criterion.
      if (type == DatablockType.dbUnknown || type == DatablockType.udt)
      {
        throw new ArgumentException("The parameter type must be a valid type for a data block!");
      }

      var filterConditionsForType = GetOrAddFilterConditionListForType(type);
      DataBlockFilterCondition condition = new DataBlockFilterCondition(type, requiresGoInside) { SourceType = sourceType };
      filterConditionsForType.Add(condition);
    }

    /// <summary>
    /// Adds a new filter condition with the specified parameters
    /// </summary>
    /// <param name="type">Type of the data block that should be filtered.</param>
    /// <param name="sourceBlockNumber">Number of the block from which the DB is instantiated (type DB). This parameter
    /// is used to filter DBs only of specific number. Provide -1 to ignore this condition.</param>
    /// <param name="requiresGoInside">Parameter that indicates if the data block declarations should be shown or not</param>
    public void AddFilterCondition(DatablockType type, int sourceBlockNumber, bool requiresGoInside = false)
    {
      if (type == DatablockType.dbUnknown || type == DatablockType.udt)
      {
        throw new ArgumentException("The parameter type must be a valid type for a data block!");
      }

      // Zero and negative numbers are rejected, so -1, the "ignore" marker in
      // DataBlockFilterCondition, can never be stored through this overload.
      if (sourceBlockNumber <= 0)
      {
        throw new ArgumentException("The parameter sourceBlockNumber must be a valid number for a data block!");
      }

      var filterConditionsForType = GetOrAddFilterConditionListForType(type);
      DataBlockFilterCondition condition = new DataBlockFilterCondition(type, requiresGoInside) { SourceBlockNumber = sourceBlockNumber };
      filterConditionsForType.Add(condition);
    }

    /// <summary>
    /// Creates the list on first use so that RequiresGoInside and IsValidElement find a key for
    /// every type that was ever given a condition.
    /// </summary>
    private IList<DataBlockFilterCondition> GetOrAddFilterConditionListForType(DatablockType type)
    {
      if (!FilterConditionsPerType.TryGetValue(type, out var filterConditionsForType))
      {
        filterConditionsForType = new List<DataBlockFilterCondition>();
        FilterConditionsPerType.Add(type, filterConditionsForType);
      }
      return filterConditionsForType;
    }

    /// <summary>
    /// Validates the data block based on the specified filter conditions
    /// </summary>
    /// <param name="dataBlock">Data block that should be checked against the filter conditions</param>
    /// <param name="filterConditions">Filter conditions used to validate</param>
    /// <returns>True if at least one condition is met, false otherwise</returns>
    private bool ValidateDataBlock(IDataBlockInternal dataBlock, IList<DataBlockFilterCondition> filterConditions)
    {
      // The conditions of one type are combined with OR; one satisfied condition is enough to keep
      // the data block.
      bool isMet = false;
      foreach (var condition in filterConditions)
      {
        // The |= keeps evaluating every condition even after a match; the result is the same as
        // stopping at the first true.
        isMet |= ValidateCondition(dataBlock, condition);
      }
      return isMet;
    }

    /// <summary>
    /// The criteria within one condition are combined with AND, and a condition with no criterion
    /// set always returns true, so it accepts every data block of its type.
    /// </summary>
    private bool ValidateCondition(IDataBlockInternal dataBlock, DataBlockFilterCondition filterCondition)
    {
      bool condition = true;
      if (filterCondition.SourceType != BlockClass.Invalid)
      {
        condition &= ValidateSourceType(dataBlock, filterCondition.SourceType);
      }

      if (filterCondition.SourceBlockNumber != -1)
      {
        condition &= ValidateSourceBlockNumber(dataBlock, filterCondition.SourceBlockNumber);
      }

      if (!string.IsNullOrEmpty(filterCondition.SourceTypeName))
      {
        condition &= ValidateSourceTypeName(dataBlock, filterCondition.SourceTypeName);
      }

      return condition;
    }

    /// <summary>
    /// Checks if the data block was instantiated by an instance of block with a specific block type
    /// </summary>
    /// <param name="dataBlock">Data block</param>
    /// <param name="sourceType">Source type from which the DB may have been instantiated (type DB).</param>
    /// <returns>True if the block type is matching</returns>
    private bool ValidateSourceType(IDataBlockInternal dataBlock, BlockClass sourceType)
    {
      // A data block whose SourceObject is not an IIECPLObject, for example one with no source
      // block, fails every source criterion.
      if (((IDataBlock)dataBlock).SourceObject is IIECPLObject sourceObject && sourceObject.Blocktype == sourceType)
      { 
        return true;
      }

      return false;
    }

    /// <summary>
    /// Checks if the data block was instantiated by an instance of block with a specific block number
    /// </summary>
    /// <param name="dataBlock">Data block</param>
    /// <param name="sourceBlockNumber">Block number from which the DB may have been instantiated (type DB).</param>
    /// <returns>True if the block number is matching</returns>
    private bool ValidateSourceBlockNumber(IDataBlockInternal dataBlock, int sourceBlockNumber)
    {
      // A source object whose block type is Invalid never matches by number, even when its number
      // equals the requested one.
      if (((IDataBlock)dataBlock).SourceObject is IIECPLObject sourceObject 
        && sourceObject.Blocktype != BlockClass.Invalid
        && sourceObject.Number == sourceBlockNumber)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Checks if the data block was instantiated by an instance of block with a specific type name
    /// </summary>
    /// <param name="dataBlock">Data block</param>
    /// <param name="sourceTypeName">Source type name from which the DB may have been instantiated (type DB).</param>
    /// <returns>True if the type name is matching</returns>
    private bool ValidateSourceTypeName(IDataBlockInternal dataBlock, string sourceTypeName)
    {
      // The name comparison ignores case and culture, so "Fb_Motor" and "FB_MOTOR" match.
      if (((IDataBlock)dataBlock).SourceObject is IIECPLObject sourceObject && sourceObject.Name.Equals(sourceTypeName, StringComparison.InvariantCultureIgnoreCase))
      {
        return true;
      }

      return false;
    }
  }
}
