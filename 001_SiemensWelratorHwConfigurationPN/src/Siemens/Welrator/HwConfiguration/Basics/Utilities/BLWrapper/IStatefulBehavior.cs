/*
 * Adds no members: a separate behavior interface type deriving from IBaseBehavior.
 */
namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    public interface IStatefulBehavior : IBaseBehavior
    {
    }
}
