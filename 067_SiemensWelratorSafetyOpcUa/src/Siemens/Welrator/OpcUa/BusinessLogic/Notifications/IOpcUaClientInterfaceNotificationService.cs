namespace Siemens.Welrator.OpcUa.BusinessLogic.Notifications
{
    /// <summary>
    /// Tells the OPC UA client interface views of a change they have to follow (the safety change handlers ask
    /// them to rebuild their node trees).
    /// </summary>
    public interface IOpcUaClientInterfaceNotificationService
    {
        void Notify(RebuildTreeNodesNotification notification);
    }
}
