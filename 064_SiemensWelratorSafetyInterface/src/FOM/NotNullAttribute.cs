namespace Siemens.Welrator.Safety.Interface.FOM
{
    public class NotNullAttribute : System.Attribute
    {
    }
}
