/*
 * Connection whose name can be rewritten, tied to its part by PartUId.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateConnectionName.Interface
{
    /// <summary>
    /// Interface for Connections
    /// </summary>
    internal interface IUpdateConnectionNameConnection
    {
        int PartUId { get; }
        string ConnectionName { get; set; }
    }
}
