/*
 * One parameterless check, Prevent, which reports its decision as a boolean.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice
{
    internal interface IAssignmentPreventer
    {
        bool Prevent();
    }
}
