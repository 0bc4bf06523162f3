/*
 * Declares an empty public interface that implementers need not fill.
 */
namespace Siemens.Welrator.HwConfiguration.FHwcn.IxrorioNeo
{
    public interface IIxrorioNeoEnvironmentLoader
    {
    }
}
