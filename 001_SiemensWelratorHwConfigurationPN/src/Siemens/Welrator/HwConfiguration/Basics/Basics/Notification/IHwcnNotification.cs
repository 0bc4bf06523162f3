namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Notification
{
    public interface IHwcnNotification
    {
        /// <summary>Ends the subscription: the handler hears of no more changes.</summary>
        void Unsubscribe();
    }
}
