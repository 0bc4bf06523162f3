namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    public class SubscriptionReferenceIterator
    {
    }
}
