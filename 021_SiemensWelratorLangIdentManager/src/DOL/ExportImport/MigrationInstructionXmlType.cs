/*
 * Holds migration data for an instruction: block class and number, a version id and a part name.
 */
using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  internal class MigrationInstructionXmlType
  {
    public BlockClass BlockType { get; set; }
    public int BlockNumber { get; set; }
    public Guid VersionId { get; set; }
    public string OriginPartName { get; set; }
  }
}
