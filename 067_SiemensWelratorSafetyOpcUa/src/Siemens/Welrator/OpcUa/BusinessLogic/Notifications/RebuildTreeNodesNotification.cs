namespace Siemens.Welrator.OpcUa.BusinessLogic.Notifications
{
    /// <summary>
    /// Asks the OPC UA client interface views to rebuild their node trees (after the safety configuration changed).
    /// </summary>
    public class RebuildTreeNodesNotification
    {
    }
}
