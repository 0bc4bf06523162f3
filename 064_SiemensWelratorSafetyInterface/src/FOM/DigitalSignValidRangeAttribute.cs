namespace Siemens.Welrator.Safety.Interface.FOM
{
    public class DigitalSignValidRangeAttribute : System.Attribute
    {
    }
}
