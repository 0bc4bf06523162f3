using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics.Collections.Generic;

namespace Siemens.Welrator.Lang.Make.DOL.DataCollection.Tasks
{
  /// <summary>
  /// Sequence class for building a sequence of blocks. 
  /// in case of fixed dependency constraints (e.g. currently Instances/MDs and multiple instances (FX, XFB)) sequences are built and attached as 
  /// greater blocks to the main graphs
  /// 
  /// @attention this class is not really threadsafe
  /// </summary>
  internal sealed class Sequence
  {
    /// <summary>
    /// instance data 
    /// </summary>
    private readonly List<Compilable> m_Seq;

    /// <summary>
    /// Dictionary of all known blocks
    /// </summary>
    private readonly PEDictionary<Compilable, Sequence> m_AllBlocks;

    /// <summary>
    /// keeps the dependencies
    /// </summary>
    private List<Sequence> m_Next;

    /// <summary>
    /// keeps the origins
    /// </summary>
    private List<Sequence> m_Prev;


    /// <summary>
    /// Gets or sets the sequence number
    /// </summary>
    public int No { get; set; }

    /// <summary>
    /// Gets the list of compilable blocks inside the Sequence
    /// </summary>
    public List<Compilable> Seq => m_Seq;

    /// <summary>
    /// Gets the union of all following sequences
    /// </summary>
    public List<Sequence> Next => m_Next ?? (m_Next = new List<Sequence>());

    /// <summary>
    /// Gets the union of all origins sequences
    /// </summary>
    public List<Sequence> Prev => m_Prev ?? (m_Prev = new List<Sequence>());

    /// <summary>
    /// Gets the count of blocks inside the sequence
    /// </summary>
    public int Length { get { return m_Seq.Count; } }

    /// <summary>
    /// Gets a value indicating whether this instance has dependencies
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance has next sequences; otherwise, <c>false</c>.
    /// </value>
    public bool HasNext { get { return NextCount != 0; } }

    /// <summary>
    /// Gets a value indicating whether this instance has dependencies
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance has prev sequences; otherwise, <c>false</c>.
    /// </value>
    public bool HasPrev { get { return PrevCount != 0; } }

    /// <summary>
    /// Gets the count of all next sequences
    /// </summary>
    public int NextCount
    {
      get
      {
        if (m_Next != null)
        {
          return m_Next.Count;
        }

        return 0;
      }
    }

    /// <summary>
    /// Gets the count of all prev sequences
    /// </summary>
    public int PrevCount
    {
      get
      {
        if (m_Prev != null)
        {
          return m_Prev.Count;
        }

        return 0;
      }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public Sequence(int no, PEDictionary<Compilable, Sequence> allBlocks)
    {
      No = no;
      m_AllBlocks = allBlocks;
      // Initial capacity of four, as most sequences hold few blocks.
      m_Seq = new List<Compilable>(4);
    }

    /// <summary>
    /// Add next block
    /// </summary>
    /// <param name="block">block to add</param>
    public void Add(Compilable block)
    {
      // A block may live in only one sequence, except in sequence 2, whose blocks may also be
      // added to another sequence.
      if (m_AllBlocks.TryGetValue(block, out var otherDepSequence))
      {
        if (otherDepSequence == this)
        {
          return;
        }

        // Some blocks have fixed requirements regarding the make order
        // an example is the virtual net which represents some hardware parameters
        // That means that the sequence No. 2 will have a dependency to all other sequences BUT we cannot prepend those sequences which share the same block 
        if (otherDepSequence.No != 2)
        {
          // the logging info in case of the exception
          StringBuilder exceptionMessage = new StringBuilder(string.Format("Sequence {0}: Block '{1}' is already inside another sequence {2}.\r\n", No, block, otherDepSequence.No));

          // The message lists every sequence and then the links reachable from this one, before
          // throwing.
          LogAllSequences(exceptionMessage);
          LogLinking(this, exceptionMessage, new HashSet<int>());

          throw new InvalidOperationException(exceptionMessage.ToString());
        }
      }

      AddInternal(block);
    }

    /// <summary>
    /// Logs all sequences
    /// </summary>
    /// <param name="exceptionMessage">string builder to build the exception message</param>
    private void LogAllSequences(StringBuilder exceptionMessage)
    {
      // Several blocks map to the same sequence, so numbers are tracked to print each sequence
      // once.
      HashSet<int> alreadyLoggedSequences = new HashSet<int>();

      foreach (Sequence seq in m_AllBlocks.Values)
      {
        if (!alreadyLoggedSequences.Contains(seq.No))
        {
          exceptionMessage.AppendLine(seq.ToString());
          alreadyLoggedSequences.Add(seq.No);
        }
      }
    }

    /// <summary>
    /// Log linking of Sequences
    /// </summary>
    /// <param name="seq">sequence</param>
    /// <param name="exceptionMessage">string builder to build the exception message</param>
    /// <param name="alreadyLoggedSequences">list of already logged sequences</param>
    private static void LogLinking(Sequence seq, StringBuilder exceptionMessage, HashSet<int> alreadyLoggedSequences)
    {
      string sYounger = string.Join(",", seq.Next.Select(s => s.No).ToList());
      string sOlder = string.Join(",", seq.Prev.Select(s => s.No).ToList());

      exceptionMessage.AppendLine(string.Format("{0}<-({1})->{2}", sOlder, seq.No, sYounger));
      alreadyLoggedSequences.Add(seq.No);

      IEnumerable<Sequence> concat = seq.Next.Concat(seq.Prev);
      foreach (var seqLinked in concat)
      {
        if (!alreadyLoggedSequences.Contains(seqLinked.No))
        {
          // The set of logged numbers stops the walk from looping on cyclic links.
          LogLinking(seqLinked, exceptionMessage, alreadyLoggedSequences);
        }
      }
    }

    /// <summary>
    /// Add internal
    /// </summary>
    /// <param name="block">block to add</param>
    /// <param name="pos">position to insert. If -1, then at end</param>
    private void AddInternal(Compilable block, int pos = -1)
    {
      if (pos < 0)
      {
        Seq.Add(block);
      }
      else
      {
        Seq.Insert(pos, block);
      }

      // The dictionary always points each block to the last sequence it was added to.
      m_AllBlocks[block] = this;
    }

    /// <summary>
    /// Merge a sequence into this
    /// </summary>
    /// <param name="seq">sequence to merge</param>
    /// <param name="allSequences">all sequences</param>
    public void Merge(Sequence seq, HashSet<Sequence> allSequences)
    {
      // Merge moves blocks but not the links of the merged sequence; it is only removed from the
      // set.
      allSequences.Remove(seq);

      foreach (Compilable dep in seq.Seq)
      {
        AddInternal(dep);
      }
    }

    /// <summary>
    /// Add a range of blocks
    /// </summary>
    /// <param name="seq">blocks</param>
    public void AddRange(List<Compilable> seq)
    {
      if (seq.Count == 0)
      {
        return;
      }

      foreach (var x in seq)
      {
        AddFromOtherSequence(x);
      }
    }

    /// <summary>
    /// Add a block from another sequence
    /// </summary>
    /// <param name="block">block to add</param>
    /// <param name="pos">position to insert. If -1, then at end</param>
    private void AddFromOtherSequence(Compilable block, int pos = -1)
    {
      // Blocks are moved, not copied, so a block never stays in two sequences after this call.
      Sequence oldSeq = m_AllBlocks[block];

      if (oldSeq != null)
      {
        // Remove from other sequence
        oldSeq.Seq.Remove(block);

        AddInternal(block, pos);
      }
    }

    /// <summary>
    /// Add a range of block before a specific block
    /// </summary>
    /// <param name="block">block in this sequence</param>
    /// <param name="seq">sequence to insert before block</param>
    public void AddBefore(Compilable block, List<Compilable> seq)
    {
      if (seq.Count == 0)
      {
        return;
      }

      int index = Seq.IndexOf(block);

      if (index < 0)
      {
        throw new InvalidOperationException(string.Format("Block '{0}' is not inside sequence {1}", block, No));
      }

      foreach (var x in seq)
      {
        // The index rises after each insert so the moved blocks keep their given order ahead of
        // the block.
        AddFromOtherSequence(x, index++);
      }
    }

    /// <summary>
    /// This sequence depends on another sequence
    /// </summary>
    /// <param name="depList">that sequences to depend</param>
    public void DependsOn(List<Sequence> depList)
    {
      if (depList.Count == 0)
      {
        return;
      }

      // Links are set in both directions: this gets each dependency as predecessor and each gets
      // this as successor.
      Prev.AddRange(depList);

      foreach (var dep in depList)
      {
        if (dep == this)
        {
          // The predecessors are added before this check, so a self-dependency throws with Prev
          // already extended.
          throw new InvalidOperationException("Self-recursion of " + this);
        }

        dep.Next.Add(this);
      }
    }

    /// <summary>
    /// Release a connection
    /// </summary>
    /// <param name="dep">sequence which is released</param>
    public void ReleaseDependency(Sequence dep)
    {
      // Only the forward link from this to dep and dep's back link are dropped.
      Next.Remove(dep);
      dep.Prev.Remove(this);
    }

    /// <summary>
    /// Prepend a sequence
    /// 
    /// 'this' depends on 'dep'
    /// 
    /// from outside
    /// 
    /// xx depends on dep
    /// dep depends on yy. 
    ///
    /// After this method:
    /// dep is removed
    /// xx depends on this
    /// This depends on yy, instead of dep.
    /// 
    /// The result is, that xx depends indirect on yy, not direct anymore.
    /// 
    /// </summary>
    /// <param name="dep">sequence which is released</param>
    /// <param name="allSequences">All sequences</param>
    public void Prepend(Sequence dep, HashSet<Sequence> allSequences)
    {
      // remove from sequence list
      allSequences.Remove(dep);

      // Release dependency
      Prev.Remove(dep);

      // Successors of dep are relinked to this; where a successor already links to this, dep's
      // entry is removed to avoid a duplicate.
      foreach (Sequence seq in dep.Next)
      {
        if (seq != this)
        {
          List<Sequence> seqPrev = seq.Prev;
          int pos = seqPrev.IndexOf(dep);

          if (!seqPrev.Contains(this))
          {
            // Replace old dependency
            seqPrev[pos] = this;
            Next.Add(seq);
          }
          else
          {
            // already contained
            seqPrev.RemoveAt(pos);
          }
        }
      }

      for (int i = 0; i < dep.Seq.Count; ++i)
      {
        Compilable seq = dep.Seq[i];
        // The blocks of dep go in front of this sequence's own blocks in their original order,
        // e.g. dep [A,B] before this [C] gives [A,B,C].
        Seq.Insert(i, seq);
        m_AllBlocks[seq] = this;
      }

      // Predecessors of dep become predecessors of this in the same way, so the chain stays
      // complete without dep.
      foreach (Sequence seq in dep.Prev)
      {
        if (seq != this)
        {
          List<Sequence> seqNext = seq.Next;
          int pos = seqNext.IndexOf(dep);

          if (!seqNext.Contains(this))
          {
            // Replace old dependency
            seqNext[pos] = this;
            Prev.Add(seq);
          }
          else
          {
            // already contained
            seqNext.RemoveAt(pos);
          }
        }
      }

      // Clear runs last because the loops above still read dep's links and blocks.
      dep.Clear();
    }

    /// <summary>
    /// Clear this sequence
    /// </summary>
    public void Clear()
    {
      Seq.Clear();
      m_Next = null;
      m_Prev = null;
    }

    /// <summary>
    /// To string
    /// </summary>
    /// <returns>a string representing the sequence</returns>
    public override string ToString()
    {
      return this.No + "(#" + m_Seq.Count + "): " + string.Join(", ", m_Seq.Select(o => CompilableUtils.GetName(o)).ToList());
    }

    /// <summary>
    /// Check direct predecessor
    /// </summary>
    /// <param name="otherSeq">other sequence to check</param>
    /// <returns>true if the otherSeq is a direct predecessor child of this sequence</returns>
    public bool IsPredecessorOf(Sequence otherSeq)
    {
      if (otherSeq == null)
      {
        throw new ArgumentNullException(nameof(otherSeq));
      }

      // Breadth-first over successors, so this returns true for any later sequence, not only
      // direct ones; a cycle that never reaches otherSeq does not end.
      List<Sequence> seqs = new List<Sequence>(8) { this };
      do
      {
        Sequence seq = seqs[0];
        seqs.RemoveAt(0);
        if (seq.HasNext)
        {
          if (seq.Next.Contains(otherSeq))
          {
            return true;
          }

          seqs.AddRange(seq.Next);
        }
      }
      while (seqs.Count != 0);

      return false;
    }
  }
}
