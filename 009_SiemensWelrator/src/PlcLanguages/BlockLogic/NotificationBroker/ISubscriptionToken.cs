namespace Siemens.Welrator.PlcLanguages.BlockLogic.NotificationBroker
{
    /// <summary>
    /// The subscription token of the PLC languages (implemented by ObjectSubscriptionToken, TypeSubscriptionToken).
    /// </summary>
    public interface ISubscriptionToken
    {
        string ToString();
    }
}
