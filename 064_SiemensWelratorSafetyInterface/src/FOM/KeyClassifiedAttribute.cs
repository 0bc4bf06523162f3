namespace Siemens.Welrator.Safety.Interface.FOM
{
    public class KeyClassifiedAttribute : System.Attribute
    {
    }
}
