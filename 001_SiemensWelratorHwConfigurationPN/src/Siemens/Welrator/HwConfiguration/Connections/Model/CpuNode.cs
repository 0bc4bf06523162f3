namespace Siemens.Welrator.HwConfiguration.Connections.Model
{
    /// <summary>
    /// A CPU as a node of the connection model.
    /// </summary>
    public class CpuNode
    {
    }
}
