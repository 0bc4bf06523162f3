namespace Siemens.Welrator.Safety.Tia.AccessControl.UMAC
{
    public interface IIdentity
    {
    }
}
