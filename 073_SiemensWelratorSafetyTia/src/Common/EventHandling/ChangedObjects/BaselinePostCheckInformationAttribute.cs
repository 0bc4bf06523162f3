namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects
{
    public class BaselinePostCheckInformationAttribute : System.Attribute
    {
    }
}
