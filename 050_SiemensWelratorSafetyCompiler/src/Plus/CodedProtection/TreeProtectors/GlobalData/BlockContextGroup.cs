/*
 * Immutable description of one instruction block's global-context data. It holds the block, its
 * local access record, two flags and a snapshot of its context groups, which it exposes as an
 * enumerable sequence. The constructor rejects null block, record and groups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
  internal class BlockContextGroup : IBlockContextGroup
  {
    private readonly IEnumerable<IGlobalContextGroup> m_Groups;

    public BlockContextGroup(IInstructionBlock block, IGlobalContextLocalAccessRecord accessRecord, IEnumerable<IGlobalContextGroup> groups, bool hasGlobalContext, bool hasPropagationExpectation)
    {
      if (block == null)
      {
        throw new ArgumentNullException("block");
      }
      if (accessRecord == null)
      {
        throw new ArgumentNullException("accessRecord");
      }
      if (groups == null)
      {
        throw new ArgumentNullException("groups");
      }
      // ToList copies the sequence, so later changes to the caller's collection do not affect
      // enumeration, and a lazy query runs only once.
      m_Groups = groups.ToList();
      Block = block;
      HasGlobalContext = hasGlobalContext;
      HasPropagationExpectation = hasPropagationExpectation;
      AccessRecord = accessRecord;
    }

    public IEnumerator<IGlobalContextGroup> GetEnumerator()
    {
      return m_Groups.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    public IInstructionBlock Block { get; }
    public bool HasGlobalContext { get; }
    public bool HasPropagationExpectation { get; }

    /// <summary>
    /// The access record's length with a floor of one: a length of 0 gives 1, and a length of 5
    /// gives 5. A negative length makes Convert.ToUInt32 throw instead of being clamped.
    /// </summary>
    public uint NormalizedArrayElementCount
    {
      get { return Math.Max(1u,Convert.ToUInt32(AccessRecord.Length)); }
    }

    public IGlobalContextLocalAccessRecord AccessRecord { get; }
  }
}
