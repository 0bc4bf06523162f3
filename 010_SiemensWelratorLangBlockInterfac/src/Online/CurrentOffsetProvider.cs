/*
 * Builds a snapshot offset for a member from its current memory layout: remanence, absolute offset
 * and bit size.
 */
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;


namespace Siemens.Welrator.Lang.BlockInterface.Online
{
  internal class CurrentOffsetProvider : IOffsetProvider
  {
    public SnapshotOffset GetOffset(IMember member)
    {
      var variableLayout = member.MemoryLayout.Member;
      // Members without a layout, or whose parameter access is not shared, get no snapshot slot.
      if (variableLayout == null || variableLayout.ParameterAccess != ParameterAccess.Shared)
        return SnapshotOffset.Empty;

      return new SnapshotOffset(variableLayout.Remanence, variableLayout.AbsoluteOffset, (int) member.TypeData.BitSize);
    }
  }
}
