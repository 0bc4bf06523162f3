namespace Siemens.Welrator.Safety.Interface.TypeConverter
{
    public class SignatureConverter
    {
    }
}
