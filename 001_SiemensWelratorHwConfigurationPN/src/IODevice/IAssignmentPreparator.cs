/*
 * A single parameterless step, Prepare, with no inputs and no result.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice
{
    internal interface IAssignmentPreparator
    {
        void Prepare();
    }
}
