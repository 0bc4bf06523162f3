using System;

using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.Online
{
  /// <summary>
  /// Offset calculation for a given member in an existing block interface.
  /// </summary>
  internal class MemberOffsetCalculator : IMemberOffsetCalculator
  {
    private readonly int m_BaseOffset;

    /// <summary>
    /// Initializes a new instance of the <see cref="MemberOffsetCalculator"/> class.
    /// </summary>
    /// <param name="baseOffSet">The base offset.</param>
    public MemberOffsetCalculator(int baseOffSet)
    {
      m_BaseOffset = baseOffSet;
    }

    /// <summary>
    /// Calculates the offset of the given member based on the base offset.
    /// </summary>
    /// <param name="member">The member.</param>
    /// <returns>
    /// The calculated offset, -1 if there is no base offset or the member has no offset itself.
    /// </returns>
    public int CalculateRelativeOffset(IMember member)
    {
      if (member == null)
        throw new ArgumentNullException("member");

      if (m_BaseOffset < 0)
      {
        // no base offset
        return -1;
      }

      int absoluteOffset = GetAbsoluteOffset(member);
      if (absoluteOffset < 0)
      {
        // no valid member offset
        return -1;
      }

      // Example: base 20 and absolute 28 give 8. The result is not checked, so a member before the
      // base gives a negative value other than -1.
      return (absoluteOffset - m_BaseOffset);
    }

    private int GetAbsoluteOffset(IMember member)
    {
      // MemoryLayout itself is assumed to be non-null; only its Member entry is checked.
      if (member.MemoryLayout.Member == null)
      {
        // no valid member offset
        return -1;
      }

      return member.MemoryLayout.Member.AbsoluteOffset;
    }
  }
}
