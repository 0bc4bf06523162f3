namespace Siemens.Welrator.Lang.Notification
{
    /// <summary>
    /// The instruction proxy subscription, as its users call it.
    /// </summary>
    public interface IInstructionProxySubscription
    {
    }
}
