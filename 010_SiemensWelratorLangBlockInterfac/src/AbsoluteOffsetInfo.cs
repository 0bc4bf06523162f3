namespace Siemens.Welrator.Lang.BlockInterface
{
using System.Diagnostics;

  /// <summary>
  /// Contains the absolute offset information (actually independent of the block type, unlike the offset).
  /// Absolute offset is the total offset of the block with all bounds and headers etc.
  /// </summary>
  [DebuggerDisplay("offset={Offset/8}.{Offset%8}  in {Remanence}")]
  internal struct AbsoluteOffsetInfo
  {

  ///<summary>Remanence type, here only block parameter bool  </summary>
    private readonly Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea m_Remanence;

  ///<summary>Remanence offset, here the block parameter bool offset in OMS  </summary>
    private readonly int m_Offset;

    /// <summary>
    /// Remanence is the area the Offset bit belongs to; None means there is no offset at all.
    /// </summary>
    public Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea Remanence { get { return m_Remanence; } }
    public int Offset { get { return m_Offset; } }

    /// <summary>Some kinds of Parameters don't have an Address assigned, which is a bit in the remanence area</summary>
    public bool HasOffset { get { return !(this.m_Remanence == Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea.None); } }

    /// <summary>
    /// Offset is counted in bits: the debugger display splits it into byte Offset/8 and bit
    /// Offset%8, so 19 shows as 2.3.
    /// </summary>
    public AbsoluteOffsetInfo(Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea remanence, int offset)
    {
      this.m_Offset = offset;
      this.m_Remanence = remanence;
    }

    /// <summary>
    /// Empty pairs ParameterArea.None with offset -1, so HasOffset is false for it; the -1 must
    /// never be used as a real bit offset.
    /// </summary>
    public static AbsoluteOffsetInfo Empty = new AbsoluteOffsetInfo(Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea.None, -1);

  }
}
