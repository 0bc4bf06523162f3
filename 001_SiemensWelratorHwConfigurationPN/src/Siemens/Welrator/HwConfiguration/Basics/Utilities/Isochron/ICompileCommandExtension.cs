namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron
{
    public interface ICompileCommandExtension
    {
    }
}
