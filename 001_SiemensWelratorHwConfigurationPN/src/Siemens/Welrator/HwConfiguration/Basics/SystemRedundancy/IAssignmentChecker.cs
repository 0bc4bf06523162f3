/*
 * Declares an empty interface with no members.
 */
namespace Siemens.Welrator.HwConfiguration.Basics.SystemRedundancy
{
    public interface IAssignmentChecker
    {
    }
}
