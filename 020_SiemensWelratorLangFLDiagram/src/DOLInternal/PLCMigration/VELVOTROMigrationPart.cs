/*
 * Describes one part of a migration network: its gate type and name, id, settable comment id, pin
 * connections, access helper and ENO switch. SetTemplateValue sets template string values by type
 * and name. MovePartToIndexInPartsList changes the part's position in the net's parts list.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration
{
  public interface VELVOTROMigrationPart
  {
    GateType GateType { get; }
    string GateName { get; }
    int UId { get; }
    int CommentId { get; set; }
    VELVOTROMigrationPartAccessHelper AccessHelper { get; }
    IEnumerable<VELVOTROMigrationPartConnection> Connections { get; }
    /// <summary>
    /// VELVOTROMigrationInstructionPart.Expand requires this flag to be set before the expand, just
    /// like the template values.
    /// </summary>
    bool DisableENO { get; set; }

    /// <summary>
    /// Template (String) Value setter
    /// </summary>
    void SetTemplateValue(TemplateType ttype, string templateName, string templateValue);

    void MovePartToIndexInPartsList(int index);
  }
}
