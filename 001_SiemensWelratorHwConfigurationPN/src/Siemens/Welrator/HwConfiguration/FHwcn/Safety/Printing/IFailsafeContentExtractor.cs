/*
 * Declares an interface that has no members for implementers to provide.
 */
namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing
{
    public interface IFailsafeContentExtractor
    {
    }
}
