/*
 * Registers itself with every builder, then builds calculation inputs on demand and caches each
 * result. For every build it looks up the knowledge base input of the evtalinble's code block and
 * dispatches to the single builder that can handle it. The dictionaries are created only after
 * SetInputs has run on all builders, so builders must not query this object during SetInputs.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.KnowHow;

#endregion

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
  /// <summary>
  /// Collects calculation inputs in two separate caches: one keyed by block evtalinble for instance
  /// builds, and one keyed by channel value data member for value builds. Each key is built at most
  /// once.
  /// </summary>
  internal class CodedIdentificationCalculationInputs : ICodedIdentificationCalculationInputs
  {
    #region Private fields

    /// <summary>
    /// Materialized with ToList so that the given sequence is enumerated once and every later
    /// Single call sees the same builder objects.
    /// </summary>
    private readonly IEnumerable<ICodedIdentificationCalculationInputBuilder> m_CodedIdentificationCalculationInputBuilders;

    /// <summary>
    /// Filled only by the evtalinble-only overload of AddAndBuildCalculationInput.
    /// </summary>
    private readonly IDictionary<IBlockEvtalinble, ICodedIdentificationCalculationInput> m_BlockEvtalinbleInputs;
    /// <summary>
    /// Filled only by the data-member overload, keyed by the channel value member.
    /// </summary>
    private readonly IDictionary<ICompileInterfaceMember, ICodedIdentificationCalculationInputForChannelValue> m_DataMemberInputs;

    private readonly CodedIdentificationInfoProvider m_CodedIdentificationInfoProvider;

    #endregion // Private fields

    #region Construction and destruction

    public CodedIdentificationCalculationInputs(IEnumerable<ICodedIdentificationCalculationInputBuilder> codedIdentificationCalculationInputBuilders,
                                                CodedIdentificationInfoProvider codedIdentificationInfoProvider)
    {
      if (codedIdentificationCalculationInputBuilders == null)
      {
        throw new ArgumentNullException(nameof(codedIdentificationCalculationInputBuilders));
      }

      if (codedIdentificationInfoProvider == null)
      {
        throw new ArgumentNullException(nameof(codedIdentificationInfoProvider));
      }

      m_CodedIdentificationCalculationInputBuilders = codedIdentificationCalculationInputBuilders.ToList();

      m_CodedIdentificationCalculationInputBuilders.ForEach(t => t.SetInputs(this));
      m_CodedIdentificationInfoProvider = codedIdentificationInfoProvider;
      m_BlockEvtalinbleInputs = new Dictionary<IBlockEvtalinble, ICodedIdentificationCalculationInput>();
      m_DataMemberInputs = new Dictionary<ICompileInterfaceMember, ICodedIdentificationCalculationInputForChannelValue>();
    }

    #endregion // Construction and destruction

    #region ICodedIdentificationCalculationInputs Members

    /// <summary>
    /// Looks only in the evtalinble cache, so an evtalinble added solely through the data-member
    /// overload yields false.
    /// </summary>
    public bool TryGetCalculationInput(IBlockEvtalinble evtalinble, out ICodedIdentificationCalculationInput calculationInput)
    {
      return m_BlockEvtalinbleInputs.TryGetValue(evtalinble, out calculationInput);
    }

    public void AddAndBuildCalculationInput(IBlockEvtalinble blockEvtalinble, 
                                            ICompileInterfaceMember relevantChannelValueMember,
                                            bool isQualifier)
    {
      if (null == blockEvtalinble)
      {
        throw new ArgumentNullException(nameof(blockEvtalinble));
      }

      if (null == relevantChannelValueMember)
      {
        throw new ArgumentNullException(nameof(relevantChannelValueMember));
      }

      // Requires an FInstanceDataBlock, so plain multi-instances without an instance data block
      // throw ArgumentException.
      if (!blockEvtalinble.HasDataBlock || !(blockEvtalinble.DataBlock is IFInstanceDataBlock))
      {
        throw new ArgumentException("Only allowed for instances or instanciated multiinstances");
      }

      // A data member that was already added is skipped, even if the evtalinble or qualifier flag
      // now differs. The first registration wins.
      if (ContainsDataMember(relevantChannelValueMember))
      {
        return;
      }

      // Because a data block is required above, this lookup always uses the Instanciation context.
      var codedIdentificationInput = m_CodedIdentificationInfoProvider.GetKbCodedIdentificationInput(blockEvtalinble);

      var build = new CodedIdentificationBuild
                    {
                      BlockEvtalinble = blockEvtalinble,
                      KnowledgeBaseCodedIdentificationInput = codedIdentificationInput,
                      RelevantChannelValueMember = relevantChannelValueMember,
                      IsQualifier = isQualifier
                    };

      // The builder chosen for this build must return a channel value input, otherwise the cast
      // throws InvalidCastException. The check above keeps Add from meeting a duplicate key.
      m_DataMemberInputs.Add(relevantChannelValueMember, (ICodedIdentificationCalculationInputForChannelValue)BuildCalculationInput(build));
    }

    public IEnumerable<ICodedIdentificationCalculationInputForChannelValue> RelevantCodedIdentificationCalculations
    {
      // Yields only per-data-member inputs. Inputs added by evtalinble alone are not part of this
      // sequence.
      get { return m_DataMemberInputs.Values; }
    }

    public bool ContainsInstance(IBlockEvtalinble evtalinble)
    {
      return m_BlockEvtalinbleInputs.ContainsKey(evtalinble);
    }

    /// <summary>
    /// No null check is made here. A null evtalinble makes the dictionary lookup throw
    /// ArgumentNullException.
    /// </summary>
    public void AddAndBuildCalculationInput(IBlockEvtalinble evtalinble)
    {
      if (ContainsInstance(evtalinble))
      {
        return;
      }

      var codedIdentificationInput = m_CodedIdentificationInfoProvider.GetKbCodedIdentificationInput(evtalinble);

      // No channel value member is set and IsQualifier keeps its default, so only builders that do
      // not need these fields can handle such a build.
      var build = new CodedIdentificationBuild
      {
        BlockEvtalinble = evtalinble,
        KnowledgeBaseCodedIdentificationInput = codedIdentificationInput
      };

      m_BlockEvtalinbleInputs.Add(evtalinble, BuildCalculationInput(build));
    }

    #endregion // ICodedIdentificationCalculationInputs Members


    private bool ContainsDataMember(ICompileInterfaceMember dataMember)
    {
      return m_DataMemberInputs.ContainsKey(dataMember);
    }

    /// <summary>
    /// Exactly one builder must accept the knowledge base input: none or several make Single throw
    /// InvalidOperationException, for example when two builders both report CanHandle true.
    /// </summary>
    private ICodedIdentificationCalculationInput BuildCalculationInput(CodedIdentificationBuild build)
    {
      return m_CodedIdentificationCalculationInputBuilders
        .Single(t => t.CanHandle(build.KnowledgeBaseCodedIdentificationInput))
        .Build(build);
    }
  }
}
