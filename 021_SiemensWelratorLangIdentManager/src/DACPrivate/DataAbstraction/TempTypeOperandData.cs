/*
 * Adds block data to operand data: the block core object, its number, the structure modification
 * time, the block class, a creation id, type, version and tracking GUIDs and a namespace flag.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
  internal class TempTypeOperandData : TempOperandData
  {
    #region fields

    public int Number { get; set; }

    public DateTime StructureModified { get; set; }

    public BlockClass BlockType { get; set; }

    public ICoreObject Block { get; set; }

    public long CreationId { get; set; }

    public Guid TypeGuid { get; set; }

    public Guid VersionGuid { get; set; }

    public Guid TrackingGuid { get; set; }

    public bool HasNamespace { get; set; }
    
    internal TempTypeOperandData TmpTypeOperandData
    {
      get { return this;}
    }
    #endregion // end of fields

    #region constructors

    /// <summary>
    /// All nine values are stored as given, with no check that the GUIDs are set or that Block
    /// matches BlockType, while operand and ident values come from the given TempOperandData.
    /// </summary>
    internal TempTypeOperandData(
      ICoreObject block, int number, DateTime structureModified, BlockClass blockType,
      long creationId, Guid typeGuid, Guid versionGuid, Guid trackingGuid, bool hasNamespace,
      TempOperandData tempOperandData)
      :
      base(
      tempOperandData.SwType, tempOperandData.DataTypeReference,
      tempOperandData.BitSize, tempOperandData.TmpIdentData)
    {
      Number = number;
      StructureModified = structureModified;
      BlockType = blockType;
      Block = block;
      CreationId = creationId;
      TypeGuid = typeGuid;
      VersionGuid = versionGuid;
      TrackingGuid = trackingGuid;
      HasNamespace = hasNamespace;
    }
    #endregion
  }
}
