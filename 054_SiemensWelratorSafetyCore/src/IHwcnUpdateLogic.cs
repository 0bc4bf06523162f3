/*
 * Update logic that states which HwcnUpdateMode it supports and applies its update to an F-CPU.
 */
namespace Siemens.Welrator.Safety.Core
{
    using Siemens.Welrator.Safety.Interface.FOM;

    internal interface IHwcnUpdateLogic
    {
        bool CanHandleMode(HwcnUpdateMode mode);

        void HandleUpdate(IFCpu fCpu);
    }
}
