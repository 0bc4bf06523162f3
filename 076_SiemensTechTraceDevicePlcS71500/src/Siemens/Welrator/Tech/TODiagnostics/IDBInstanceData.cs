namespace Siemens.Welrator.Tech.TODiagnostics
{
    /// <summary>The instance data block a motion control command was called with.</summary>
    public interface IDBInstanceData
    {
        string Name { get; }
        long BlockId { get; }
        int MemberID { get; }
    }
}
