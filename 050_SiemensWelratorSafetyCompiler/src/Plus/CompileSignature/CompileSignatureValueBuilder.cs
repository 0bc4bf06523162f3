/*
 * Produces the string values used in compile signature expectations: fully qualified identifiers,
 * B and BI signature values from identifier mappings, propagation expectation values and parameter
 * values. It also returns the CPU's system component info. Methods delegate to the injected
 * resolver, factories, converter and know-how service. The evtalinble-based overloads first
 * resolve an interface member or choose a mapping kind, then fall back to the member-based forms.
 * The BI chain methods yield one signature string per evtalinble, computed while the caller
 * enumerates them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Siemens.Welrator.Safety.Common.Qualifiers;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature
{
  /// <summary>
  /// Turns interface members, evtalinbles and blocks into the string values stored as compile
  /// signature expectations; numbers are formatted with the invariant culture.
  /// </summary>
  internal class CompileSignatureValueBuilder : ICompileSignatureValueBuilder
  {
    private readonly IFailsafeKnowHow m_FailsafeKnowHow;
    private readonly IDataMemberResolver m_DataMemberResolver;
    private readonly IQualifierIdentifierFactory m_QualifierIdentifierFactory;
    private readonly IQualifiersConvert m_QualifiersConvert;
    private readonly IIdentifierMappingFactory m_IdentifierMappingFactory;
    private readonly IPropagationExpectationFactory m_PropagationExpectationFactory;

    /// <summary>
    /// Each dependency is checked in parameter order, and the first null one raises
    /// ArgumentNullException.
    /// </summary>
    public CompileSignatureValueBuilder(IFailsafeKnowHow failsafeKnowHow, IDataMemberResolver dataMemberResolver, IQualifierIdentifierFactory qualifierIdentifierFactory, IQualifiersConvert qualifiersConvert, IIdentifierMappingFactory identifierMappingFactory, IPropagationExpectationFactory propagationExpectationFactory)
    {
      if (failsafeKnowHow == null)
      {
        throw new ArgumentNullException(nameof(failsafeKnowHow));
      }

      if (dataMemberResolver == null)
      {
        throw new ArgumentNullException(nameof(dataMemberResolver));
      }

      if (qualifierIdentifierFactory == null)
      {
        throw new ArgumentNullException(nameof(qualifierIdentifierFactory));
      }

      if (qualifiersConvert == null)
      {
        throw new ArgumentNullException(nameof(qualifiersConvert));
      }

      if (identifierMappingFactory == null)
      {
        throw new ArgumentNullException(nameof(identifierMappingFactory));
      }

      if (propagationExpectationFactory == null)
      {
        throw new ArgumentNullException(nameof(propagationExpectationFactory));
      }

      m_FailsafeKnowHow = failsafeKnowHow;
      m_DataMemberResolver = dataMemberResolver;
      m_QualifierIdentifierFactory = qualifierIdentifierFactory;
      m_QualifiersConvert = qualifiersConvert;
      m_IdentifierMappingFactory = identifierMappingFactory;
      m_PropagationExpectationFactory = propagationExpectationFactory;
    }

    /// <summary>
    /// Resolves the requested member against the evtalinble's own interface members, then builds
    /// the identifier from the resolved member rather than the one passed in.
    /// </summary>
    public string GetIdentifier(ICompileInterfaceMember compileInterfaceMember, IBlockEvtalinble evtalinble)
    {
      var resolvedDataMember = m_DataMemberResolver.Resolve(evtalinble.CompileInterfaceMembers, compileInterfaceMember);
      return this.GetIdentifier(resolvedDataMember);
    }

    public string GetIdentifier(IEvtalinbleValue evtalinbleValue)
    {
      return this.GetIdentifier(evtalinbleValue.CompileIntefaceMember);
    }

    /// <summary>
    /// The cast requires the injected qualifier factory to also implement
    /// IUserInterfaceQualifierIdentifierFactory; otherwise InvalidCastException is thrown. The
    /// qualifier values it returns are then converted into a single string.
    /// </summary>
    public string GetIdentifier(ICompileInterfaceMember resolvedDataMember)
    {
      var qualifierValues = ((IUserInterfaceQualifierIdentifierFactory)m_QualifierIdentifierFactory).CreateFullyQualifiedIdentifier(resolvedDataMember, false);
      return m_QualifiersConvert.Convert(qualifierValues);
    }

    /// <summary>
    /// Reads Value at once, so the string is formatted inside this call.
    /// </summary>
    public string GetBSignature(IInterfaceMember dataMember, FailsafeFixedBSignatureType bSignatureType)
    {
      return this.GetLazyBSignature(dataMember, bSignatureType).Value;
    }

    /// <summary>
    /// The mapping and its B signature are created as soon as this method runs; only the ToString
    /// formatting waits until Value is first read.
    /// </summary>
    public Lazy<string> GetLazyBSignature(IInterfaceMember dataMember, FailsafeFixedBSignatureType bSignatureType)
    {
      var signature = m_IdentifierMappingFactory.CreateBSignatureMapping(dataMember, bSignatureType).GetOrCreateBSignature();

      // Passing false makes the Lazy not thread-safe, so its Value is meant to be read from one
      // thread.
      return new Lazy<string>(() => signature.BSignatureValue.ToString(CultureInfo.InvariantCulture), false);
    }

    public string GetBSignature(IEvtalinbleValue evtalinbleValue, IInstructionBlock contextBlock, FailsafeFixedBSignatureType bSignatureType)
    {
      // Uses a virtual mapping tied to the context block instead of the evtalinble's own member
      // mapping.
      return m_IdentifierMappingFactory.CreateVirtualBSignatureMapping(contextBlock.Block, evtalinbleValue, bSignatureType)
                                       .GetOrCreateBSignature().BSignatureValue.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// If the evtalinble is local to the call, the B signature comes from its interface member.
    /// Otherwise a virtual mapping in the callee's code block is used.
    /// </summary>
    public string GetBSignature(IEvtalinbleValue evtalinbleValue, ICallable call, FailsafeFixedBSignatureType bSignatureType)
    {
      if (evtalinbleValue.IsLocalOf(call))
      {
        return this.GetBSignature(evtalinbleValue.CompileIntefaceMember, bSignatureType);
      }

      return this.GetBSignature(evtalinbleValue, call.CodeBlock, bSignatureType);
    }

    /// <summary>
    /// The call number separates several calls of the same evtalinble from one block; CallCollector
    /// passes its reversed per-callee index here.
    /// </summary>
    public string GetBISignature(IBlockEvtalinble blockEvtalinble, IInstructionBlock contextBlock, int callNumber)
    {
      return m_IdentifierMappingFactory
             .CreateBSignatureMapping(contextBlock.Block, blockEvtalinble, callNumber).GetOrCreateBSignature().BSignatureValue
             .ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Chain starts with the evtalinble itself, then its parents, in the order ParentEvtalinbles
    /// gives.
    /// </summary>
    public IEnumerable<string> GetBIChainForLocalIdb(IBlockEvtalinble blockEvtalinble, IInstructionBlock contextBlock)
    {
      var evtalinblesToSearch = new List<IBlockEvtalinble>() { blockEvtalinble };
      evtalinblesToSearch.AddRange(blockEvtalinble.ParentEvtalinbles);
      return this.GetBIChainFor(contextBlock, evtalinblesToSearch);
    }

    /// <summary>
    /// Unlike GetBIChainForLocalIdb, the evtalinble itself is left out, so the chain holds only its
    /// parents.
    /// </summary>
    public IEnumerable<string> GetBIChainWithoutParent(IBlockEvtalinble blockEvtalinble, IInstructionBlock contextBlock)
    {
      return this.GetBIChainFor(contextBlock, blockEvtalinble.ParentEvtalinbles);
    }

    public string GetPropagationExpectationValue(IInstructionBlock instructionBlock)
    {
      // Formats the expectation value of the block's propagation expectation with the invariant
      // culture.
      return m_PropagationExpectationFactory.GetPropagationExpectation(instructionBlock.Block).ExpectationValue.ToString(CultureInfo.InvariantCulture);
    }

    public IFailsafeSystemComponentsInfo GetSystemComponentsInfo(IInstructionBlock instructionBlock)
    {
      // Looked up by the CPU that owns the instruction block's Block.
      return m_FailsafeKnowHow.GetSystemComponentsInfo(instructionBlock.Block.Cpu);
    }

    public string GetParameterValue(IValue value)
    {
      // Converts only the value's Qualifier, not the value itself, into the parameter string.
      return m_QualifiersConvert.Convert(value.Qualifier);
    }

    /// <summary>
    /// Each evtalinble's Callable is mapped against the context block with call number 0. For
    /// example, an evtalinble with two parents in GetBIChainForLocalIdb yields three strings.
    /// </summary>
    private IEnumerable<string> GetBIChainFor(IInstructionBlock contextBlock, IEnumerable<IBlockEvtalinble> evtalinblesToSearch)
    {
      // The iterator is deferred: mappings are created while the caller enumerates, and every new
      // enumeration creates them again.
      foreach (var blockEvtalinble in evtalinblesToSearch)
      {
        var callable = blockEvtalinble.Callable;
        var contextBlockBISignature = m_IdentifierMappingFactory.CreateBSignatureMapping(contextBlock.Block, callable, 0).GetOrCreateBSignature().BSignatureValue;
        yield return contextBlockBISignature.ToString(CultureInfo.InvariantCulture);
      }
    }
  }
}
