/*
 * Declares no members; any class can implement it without adding code.
 */
namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    public interface IFrameManager
    {
    }
}
