namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident
{
  using Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Cache;
  using Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Impl;
  using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Exception;
  using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
  using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
  using Siemens.Welrator.Lang.CrossReference.DOLExternal;
  using System;

  /// <summary>
  /// Dispatches ident data to one sub-factory per operand kind; each sub-factory is built on first
  /// use and gets TryCreateIdentCached, so nested operands resolve through the cache rather than
  /// bypassing it.
  /// </summary>
  internal class FactoryForIdentsEOM : IFactoryForIdentsEOM
  {
    /// <summary>
    /// The backing field of the property "Dependency".
    /// </summary>
    private FactoryForIdentsEOMDependency m_Dependency;

    /// <summary>
    /// The factory for instruction idents.
    /// </summary>
    private FactoryForInstructionIdentEOM m_FactoryForInstructionIdentEOM;

    /// <summary>
    /// The factory for call idents.
    /// </summary>
    private FactoryForCallIdentEOM m_FactoryForCallIdentEOM;

    /// <summary>
    /// The factory for constant idents.
    /// </summary>
    private FactoryForConstantIdentEOM m_FactoryForConstantIdentEOM;

    /// <summary>
    /// The factory for local idents.
    /// </summary>
    private FactoryForLocalIdentEOM m_FactoryForLocalIdentEOM;

    /// <summary>
    /// The factory for global idents.
    /// </summary>
    private FactoryForGlobalIdentEOM m_FactoryForGlobalIdentEOM;

    /// <summary>
    /// The factory for indirect idents.
    /// </summary>
    private FactoryForIndirectIdentEOM m_FactoryForIndirectIdentEOM;

    /// <summary>
    /// The factory for reference idents.
    /// </summary>
    private FactoryForReferenceIdentEOM m_FactoryForReferenceIdentEOM;

    /// <summary>
    /// The factory for usertype idents.
    /// </summary>
    private FactoryForSystemTypeOrUserTypeIdentEOM m_FactoryForSystemTypeOrUserTypeIdentEOM;

    /// <summary>
    /// The factory for expression idents.
    /// </summary>
    private FactoryForExpressionIdentEOM m_FactoryForExpressionIdentEOM;

    /// <summary>
    /// The factory for label idents.
    /// </summary>
    private FactoryForLabelIdentEOM m_FactoryForLabelIdentEOM;

    /// <summary>
    /// The cache decorator.
    /// </summary>
    private FactoryForIdentsEOMDecoratorForCache m_FactoryForIdentsEOMCache;
    /// <summary>
    /// Initializes a new instance of the <see cref="FactoryForIdentsEOM" /> class.
    /// </summary>
    public FactoryForIdentsEOM(FactoryForIdentsEOMDependency dependency, IFactoryForIdentsEOMCache cache)
    {
      // The dependency is required because every sub-factory is built from it; a null here would
      // only surface later on first use.
      if (dependency == null)
      {
        throw new ArgumentNullException("dependency");
      }

      m_Dependency = dependency;

      // A null cache is allowed and replaced with a fresh private cache, so callers that pass none
      // still get result reuse but share nothing with other instances.
      if (cache == null)
      {
        cache = new FactoryForIdentsEOMCache();
      }

      // The decorator wraps this instance, so cached lookups fall through to TryCreateIdent here
      // on a miss.
      m_FactoryForIdentsEOMCache = new FactoryForIdentsEOMDecoratorForCache(this, cache);
    }

    /// <summary>
    /// Tries to create an instruction ident.
    /// </summary>
    /// <param name="result">The ident factory result.</param>
    /// <param name="location">The location.</param>
    private void TryCreateInstructionIdent(IdentFactoryResult result, CrossRefLocation? location)
    {
      // Lazy creation keeps unused sub-factories from being built; this is not guarded against
      // concurrent callers, so the factory assumes single-threaded use.
      if (m_FactoryForInstructionIdentEOM == null)
      {
        // Passing TryCreateIdentCached lets the sub-factory resolve inner ident data recursively
        // through the cache.
        m_FactoryForInstructionIdentEOM = new FactoryForInstructionIdentEOM(m_Dependency, TryCreateIdentCached);
      }
      
      m_FactoryForInstructionIdentEOM.TryCreateInstructionIdent(result, location);
    }

    /// <summary>
    /// Tries to create a call ident.
    /// </summary>
    /// <param name="result">The ident factory result.</param>
    /// <param name="blockInterfaceInfoLocation">The block interface info location.</param>
    /// /// <param name="typeOperandLocation">The location of the type operand.</param>
    private void TryCreateCallIdent(IdentFactoryResult result, CrossRefLocation? blockInterfaceInfoLocation, CrossRefLocation? typeOperandLocation)
    {
      if (m_FactoryForCallIdentEOM == null)
      {
        m_FactoryForCallIdentEOM = new FactoryForCallIdentEOM(m_Dependency, TryCreateIdentCached);
      }

      m_FactoryForCallIdentEOM.TryCreateCallIdent(result, blockInterfaceInfoLocation, typeOperandLocation);
    }

    /// <summary>
    /// Tries to create a label.
    /// </summary>
    /// <param name="result">The ident factory result.</param>
    /// <param name="location">The location.</param>
    private void TryCreateLabel(IdentFactoryResult result, CrossRefLocation? location)
    {
      if (m_FactoryForLabelIdentEOM == null)
      {
        m_FactoryForLabelIdentEOM = new FactoryForLabelIdentEOM(m_Dependency, TryCreateIdentCached);
      }

      m_FactoryForLabelIdentEOM.TryCreateLabel(result, location);
    }

    /// <summary>
    /// Tries to create a constant.
    /// </summary>
    /// <param name="result">The ident factory result.</param>
    /// <param name="location">The location.</param>
    private void TryCreateConstant(IdentFactoryResult result, CrossRefLocation? location)
    {
      if (m_FactoryForConstantIdentEOM == null)
      {
        m_FactoryForConstantIdentEOM = new FactoryForConstantIdentEOM(m_Dependency, TryCreateIdentCached);
      }

      m_FactoryForConstantIdentEOM.TryCreateConstant(result, location);
    }

    /// <summary>
    /// Tries to create a global variable.
    /// </summary>
    /// <param name="result">The ident factory result.</param>
    /// <param name="location">The location.</param>
    private void TryCreateGlobalVariable(IdentFactoryResult result, CrossRefLocation? location)
    {
      if (m_FactoryForGlobalIdentEOM == null)
      {
        m_FactoryForGlobalIdentEOM = new FactoryForGlobalIdentEOM(m_Dependency, TryCreateIdentCached);
      }

      m_FactoryForGlobalIdentEOM.TryCreateGlobalVariable(result, location);
    }

    /// <summary>
    /// Tries to create a indirect access.
    /// </summary>
    /// <param name="result">The ident factory result.</param>
    /// <param name="location">The location.</param>
    private void TryCreateIndirectAccess(IdentFactoryResult result, CrossRefLocation? location)
    {
      if (m_FactoryForIndirectIdentEOM == null)
      {
        m_FactoryForIndirectIdentEOM = new FactoryForIndirectIdentEOM(m_Dependency, TryCreateIdentCached);
      }

      m_FactoryForIndirectIdentEOM.TryCreateIndirectAccess(result, location);
    }

    /// <summary>
    /// Tries to create a local variable.
    /// </summary>
    /// <param name="result">The ident factory result.</param>
    /// <param name="location">The location.</param>
    private void TryCreateLocalVariable(IdentFactoryResult result, CrossRefLocation? location)
    {
      if (m_FactoryForLocalIdentEOM == null)
      {
        m_FactoryForLocalIdentEOM = new FactoryForLocalIdentEOM(m_Dependency, TryCreateIdentCached);
      }

      m_FactoryForLocalIdentEOM.TryCreateLocalVariable(result, location);
    }

    /// <summary>
    /// Tries to create a reference.
    /// </summary>
    /// <param name="result">The ident factory result.</param>
    /// <param name="location">The location.</param>
    private void TryCreateReference(IdentFactoryResult result, CrossRefLocation? location)
    {
      if (m_FactoryForReferenceIdentEOM == null)
      {
        m_FactoryForReferenceIdentEOM = new FactoryForReferenceIdentEOM(m_Dependency, TryCreateIdentCached);
      }

      m_FactoryForReferenceIdentEOM.TryCreateReference(result, location);
    }

    /// <summary>
    /// Tries to create a user type.
    /// </summary>
    /// <param name="result">The ident factory result.</param>
    /// <param name="location">The location.</param>
    private void TryCreateUserType(IdentFactoryResult result, CrossRefLocation? location)
    {
      // User types and system types share one sub-factory, so both entry points end in the same
      // method.
      TryCreateSystemType(result, location);
    }
    /// <summary>
    /// Tries to create a system type.
    /// </summary>
    /// <param name="result">The ident factory result.</param>
    /// <param name="location">The location.</param>
    private void TryCreateSystemType(IdentFactoryResult result, CrossRefLocation? location)
    {
      if (m_FactoryForSystemTypeOrUserTypeIdentEOM == null)
      {
        m_FactoryForSystemTypeOrUserTypeIdentEOM = new FactoryForSystemTypeOrUserTypeIdentEOM(m_Dependency, TryCreateIdentCached);
      }

      m_FactoryForSystemTypeOrUserTypeIdentEOM.TryCreateSystemTypeOrUserType(result, location);
    }

    /// <summary>
    /// Tries to create an expression type.
    /// </summary>
    /// <param name="result">The ident factory result.</param>
    /// <param name="location">The location.</param>
    private void TryCreateExpressionType(IdentFactoryResult result, CrossRefLocation? location)
    {
      if (m_FactoryForExpressionIdentEOM == null)
      {
        m_FactoryForExpressionIdentEOM = new FactoryForExpressionIdentEOM(m_Dependency, TryCreateIdentCached);
      }

      m_FactoryForExpressionIdentEOM.TryCreateExpression(result, location);
    }

    /// <summary>
    /// Callback handed to every sub-factory; it routes through the cache decorator, which in turn
    /// calls back into TryCreateIdent on a miss.
    /// </summary>
    private IIdentFactoryResult TryCreateIdentCached(IIdentDataEOM identData, CrossRefLocation? location)
    {
      return m_FactoryForIdentsEOMCache.TryCreateIdent(identData, location);
    }

    /// <summary>
    /// Tries to create a call ident.
    /// </summary>
    /// <param name="identData">The identifier data.</param>
    /// <param name="blockInterfaceInfoLocation">The location of the interface info.</param>
    /// /// <param name="typeOperandLocation">The location of the type operand.</param>
    /// <returns>Always returns a ident factory result.</returns>
    /// <exception cref="T:System.ArgumentNullException"><paramref name="identData" /> is <see langword="null"></see>.</exception>
    public IIdentFactoryResult TryCreateCallIdent(IIdentDataEOM identData, CrossRefLocation? blockInterfaceInfoLocation, CrossRefLocation? typeOperandLocation)
    {
      if (identData == null)
      {
        throw new ArgumentNullException("identData");
      }

      // The result always carries the source data, even when no call data is present and nothing
      // is resolved.
      var result = new IdentFactoryResult { IdentDataSource = identData };

      // Without call data the result comes back with no ident and no error kind set, so callers
      // cannot treat Success as "ident found".
      if ((result.Ident == null) && (identData.Call != null))
      {
        TryCreateCallIdent(result, blockInterfaceInfoLocation, typeOperandLocation);
      }

      return result;
    }

    /// <summary>
    /// Tries to create an ident.
    /// </summary>
    /// <param name="identData">The identifier data.</param>
    /// <param name="location">The location.</param>
    /// <returns>Always returns a result chain. Found an ident or found an error.</returns>
    /// <exception cref="T:System.ArgumentNullException"><paramref name="identData" /> is <see langword="null"></see>.</exception>
    /// <exception cref="T:Siemens.Simatic.Lang.FLDiagram.DOLInternal.IdentDataEOM.Exception.IdentDataEOMException">If an error is return there should be no ident. (Logic error in the implementation of the factory)</exception>
    public IIdentFactoryResult TryCreateIdent(IIdentDataEOM identData, CrossRefLocation? location)
    {
      if (identData == null)
      {
        throw new ArgumentNullException("identData");
      }

      // The result always records the input data so that error results can be traced back to it.
      var result = new IdentFactoryResult { IdentDataSource = identData };

      // Only the first non-null kind in this order is tried; ident data with several kinds set,
      // for example both Instruction and Call, is resolved as the earlier one only.
      if ((result.Ident == null) && (identData.Instruction != null))
      {
        TryCreateInstructionIdent(result, location);
      }
      else if ((result.Ident == null) && (identData.Call != null))
      {
        // The single location serves as both the block interface info location and the type
        // operand location.
        TryCreateCallIdent(result, location, location);
      }
      else if ((result.Ident == null) && (identData.Label != null))
      {
        TryCreateLabel(result, location);
      }
      else if ((result.Ident == null) && (identData.Constant != null))
      {
        TryCreateConstant(result, location);
      }
      else if ((result.Ident == null) && (identData.LocalVariable != null))
      {
        TryCreateLocalVariable(result, location);
      }
      else if ((result.Ident == null) && (identData.GlobalVariable != null))
      {
        TryCreateGlobalVariable(result, location);
      }
      else if ((result.Ident == null) && (identData.IndirectAccess != null))
      {
        TryCreateIndirectAccess(result, location);
      }
      else if ((result.Ident == null) && (identData.Reference != null))
      {
        TryCreateReference(result, location);
      }
      else if ((result.Ident == null) && (identData.UserType != null))
      {
        TryCreateUserType(result, location);
      }
      else if ((result.Ident == null) && (identData.SystemType != null))
      {
        TryCreateSystemType(result, location);
      }
      else if ((result.Ident == null) && (identData.Expression != null))
      {
        TryCreateExpressionType(result, location);
      }

      // Consistency check after dispatch: an error result must not also carry an ident. If no kind
      // matched, the result has neither and passes this check.
      if ((result.Error == true) && (result.Ident != null))
      {
        throw new Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Exception.IdentDataEOMException("In case of an error no ident should be returned. But there is an ident attached.");
      }

      return result;
    }
  }
}
