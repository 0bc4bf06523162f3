/*
 * Lets a system redundancy item report whether it can be assigned.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    internal interface IAssignmentItem
    {
        bool IsAssignable();
    }

}
