namespace Siemens.Welrator.Safety.Interface.FOM
{
    public class CanBeNullAttribute : System.Attribute
    {
    }
}
