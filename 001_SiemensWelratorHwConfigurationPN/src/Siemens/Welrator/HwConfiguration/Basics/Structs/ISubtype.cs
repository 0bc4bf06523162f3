namespace Siemens.Welrator.HwConfiguration.Basics.Structs
{
    public interface ISubtype
    {
    }
}
