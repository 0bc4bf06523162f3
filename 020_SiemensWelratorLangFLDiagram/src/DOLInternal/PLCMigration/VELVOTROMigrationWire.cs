/*
 * Models a migration wire and read access to its connections. A wire joins part connections and
 * operand references, can be marked as powerline, and can be moved to another index in the net's
 * wire list. VELVOTROMigrationWireAccessHelper lists the connections and filters out the reference
 * ones.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration
{
  public interface VELVOTROMigrationWire
  {
    bool IsPowerline { get; set; }
    int ConnectionCount { get; }
    int UId { get; }
    VELVOTROMigrationLayer Layer { get; }
    VELVOTROMigrationWireAccessHelper WireAccessHelper { get; }
    bool AddOperand(VELVOTROMigrationReference reference);
    bool AddConnection(VELVOTROMigrationPartConnection partConnection);
    /// <summary>
    /// Unlike AddOperand and AddConnection, this method takes the common connection type, so a
    /// reference or a part connection can be placed at a chosen index.
    /// </summary>
    bool InsertConnection(int index, VELVOTROMigrationWireConnection partConnection);
    void RemoveConnection(VELVOTROMigrationWireConnection connection);
    void MoveWireToIndexInWiresList(int index);
  }

  public interface VELVOTROMigrationWireAccessHelper
  {
    IEnumerable<VELVOTROMigrationWireConnection> Connections { get; }
    IEnumerable<VELVOTROMigrationReference> GetReferenceConnections();
  }
}
