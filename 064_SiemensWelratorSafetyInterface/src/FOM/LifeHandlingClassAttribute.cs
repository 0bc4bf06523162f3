namespace Siemens.Welrator.Safety.Interface.FOM
{
    public class LifeHandlingClassAttribute : System.Attribute
    {
    }
}
