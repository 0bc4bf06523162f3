/*
 * Resolves each new member to its counterpart in the member data view by ID and returns the old
 * member's snapshot offset, or Empty when it is missing, type-incompatible or not shared. With a
 * block remanence other than Undefined, the offset is the old member's instance-data-source offset
 * tagged with that remanence; otherwise the old layout's remanence and absolute offset are used.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;


namespace Siemens.Welrator.Lang.BlockInterface.Online
{
  internal class OutOfDateOffsetProvider : IOffsetProvider
  {
    public OutOfDateOffsetProvider(IMemberDataView dataView, ParameterArea blockRemanence)
    {
      m_DataView = dataView ?? throw new ArgumentNullException(nameof(dataView));
      // The unsigned cast also rejects negative enum values, so only values up to Static pass.
      if ((uint) blockRemanence > (uint) ParameterArea.Static)
        throw new ArgumentException("Invalid remanence was provided when creating Offset provider", nameof(blockRemanence));
      m_BlockRemanence = blockRemanence;
    }

    private bool IsDBofType => m_BlockRemanence != ParameterArea.Undefined;

    private int TypeCodingSize
    {
      get
      {
        // Zero means not yet computed, so a genuine zero result is recomputed on each access.
        if (m_TypeCodingSize == 0)
          m_TypeCodingSize = CalcUtils.GetVolatileTypeCodingSize(m_DataView.GetDeclaration());
        return m_TypeCodingSize;
      }
    }

    public SnapshotOffset GetOffset(IMember newMember)
    {
      IMember oldMember = m_DataView.Find(newMember.MemberID);
      if (oldMember == null)
        return SnapshotOffset.Empty;

      // types must have the same encoding but can have different ISTRING/IWSTRING sizes
      if (!HasCompatibleType(oldMember, newMember))
        return SnapshotOffset.Empty;

      IMemberLayout layout = ((IMemberPrivate) oldMember).GetMemoryLayout().Member;
      if (layout == null || layout.ParameterAccess != ParameterAccess.Shared)
        return SnapshotOffset.Empty;

      // The bit size comes from the old member, not the new one.
      int size = (int) oldMember.TypeData.BitSize;

      if (IsDBofType)
      {
        int absoluteOffsetInDataType = GetAbsoluteOffsetInDataType(layout);
        return new SnapshotOffset(m_BlockRemanence, absoluteOffsetInDataType, size);
      }

      return new SnapshotOffset(layout.Remanence, layout.AbsoluteOffset, size);
    }

    private int GetAbsoluteOffsetInDataType(IMemberLayout layout)
    {
      switch (m_BlockRemanence)
      {
        case ParameterArea.Static:
          // For Static, the volatile type-coding size is added to the instance-data-source offset;
          // InOut and Input use that offset unchanged.
          return layout.GetAbsoluteOffset(MemoryLayoutKind.InstanceDataSource) + TypeCodingSize;

        case ParameterArea.InOut:
          return layout.GetAbsoluteOffset(MemoryLayoutKind.InstanceDataSource);

        case ParameterArea.Input:
          return layout.GetAbsoluteOffset(MemoryLayoutKind.InstanceDataSource);

        default:
          return -1;
      }
    }

    private static bool HasCompatibleType(IMember oldMember, IMember newMember)
    {
      ITypeData oldType = oldMember.TypeData;
      ITypeData newType = newMember.TypeData;

      if (oldType.OperandType != newType.OperandType)
        return false;

      if (oldType.IsArray != newType.IsArray)
        return false;

      // Example: an old string of maximum length 20 is compatible with a new one of 30, but not
      // with one of 10.
      if (oldType.IsAnyString && oldType.MaxStringLength > newType.MaxStringLength)
        return false;

      return true;
    }

    private readonly IMemberDataView m_DataView;
    private readonly ParameterArea m_BlockRemanence;
    private int m_TypeCodingSize;
  }
}
