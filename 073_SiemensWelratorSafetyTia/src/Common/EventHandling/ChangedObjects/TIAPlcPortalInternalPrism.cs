namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects
{
    public enum TIAPlcPortalInternalPrism
    {
        Main
    }
}
