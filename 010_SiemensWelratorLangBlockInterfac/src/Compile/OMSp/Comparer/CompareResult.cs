/*
 * Records, per compared block, whether it is compatible and which memory segments extend it.
 * MemorySegment is a read-only value holding an offset, a size and a retain flag, from which its
 * parameter area is derived. CompareResult creates its segment list only on the first add, and
 * AddMultiInstExtMemSegments copies a nested block's segments into this result, shifted by the
 * multi-instance's start offsets.
 */
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.OMSp.Comparer
{
  internal struct MemorySegment : IMemorySegment
  {
    private readonly bool m_IsRetain;
    private readonly uint m_Offset;
    private readonly uint m_Size;
    private readonly ParameterArea m_ParamArea;

    internal MemorySegment(uint offset, uint size, bool isRetain)
    {
      m_Offset = offset;
      m_Size = size;
      m_IsRetain = isRetain;

      // The area depends only on the retain flag: true gives Retain and false gives Volatile, so a
      // segment built here is never Classic.
      m_ParamArea = isRetain ? ParameterArea.Retain : ParameterArea.Volatile;
    }

    internal bool IsRetain
    {
      get { return m_IsRetain; }
    }

    public ParameterArea Area
    {
      get { return m_ParamArea; }
    }

    public uint Offset
    {
      get { return m_Offset; }
    }

    public uint Size
    {
      get { return m_Size; }
    }
  }

  internal sealed class CompareResult
  {
    public bool IsCompatible { get; set; }

    /// <summary>
    /// Stays null until a segment is added, so readers must handle null as well as a filled list.
    /// </summary>
    public IList<IMemorySegment> ExtensionMemSegments { get; private set; }

    public void AddExtMemSegment(uint offset, uint size, bool isRetain)
    {
      if (ExtensionMemSegments == null)
      {
        ExtensionMemSegments = new List<IMemorySegment>();
      }

      ExtensionMemSegments.Add(new MemorySegment(offset, size, isRetain));
    }

    public void AddMultiInstExtMemSegments(uint retainOffset, uint volatileOffset,
      IList<IMemorySegment> extensionAreas)
    {
      if (extensionAreas != null && extensionAreas.Count > 0)
      {
        if (ExtensionMemSegments == null)
        {
          ExtensionMemSegments = new List<IMemorySegment>();
        }

        // Each element is cast to MemorySegment because IsRetain is internal to that struct; any
        // other IMemorySegment implementation in the list makes the cast throw.
        foreach (MemorySegment orgMemSegment in extensionAreas)
        {
          var offset = orgMemSegment.IsRetain ? retainOffset : volatileOffset;
          // For example, a retain segment at offset 4 with retainOffset 100 is stored at 104,
          // while a volatile segment uses volatileOffset instead.
          offset += orgMemSegment.Offset;

          ExtensionMemSegments.Add(new MemorySegment(offset, orgMemSegment.Size, orgMemSegment.IsRetain));
        }
      }
    }
  }
}
