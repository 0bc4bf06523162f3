namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration
{
    /// <summary>
    /// The internal id of a part connection (pin) in the PLC migration of networks.
    /// </summary>
    public interface VELVOTROMigrationPartConnectionInternalUId
    {
    }
}
