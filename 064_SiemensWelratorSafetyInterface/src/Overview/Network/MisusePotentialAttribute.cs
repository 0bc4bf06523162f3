namespace Siemens.Welrator.Safety.Interface.Overview.Network
{
    public class MisusePotentialAttribute : System.Attribute
    {
    }
}
