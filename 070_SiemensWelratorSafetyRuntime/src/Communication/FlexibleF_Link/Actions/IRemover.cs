/*
 * Contract for deleting one communication and for clearing unused cover blocks on a CPU.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Runtime.Communication.FlexibleF_Link.Actions
{
    internal interface IRemover
    {
        void Remove(IFCommunication fCommunication);
        void RemoveUnusedCoverBlocks(IFCpu fCpu);
    }
}
