/*
 * Contract for updating driver blocks when a periphery module has changed.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Runtime.FDriver.Common.BL
{
    internal interface IPeripheryBlocksChange
    {
        void PeripheryChanged(IFModule newPeriphery);
    }
}
