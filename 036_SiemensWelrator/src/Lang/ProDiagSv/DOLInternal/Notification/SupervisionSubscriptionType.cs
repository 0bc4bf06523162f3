namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Notification
{
    /// <summary>
    /// The supervision subscription type, as its users build and read it.
    /// </summary>
    public class SupervisionSubscriptionType
    {
    }
}
