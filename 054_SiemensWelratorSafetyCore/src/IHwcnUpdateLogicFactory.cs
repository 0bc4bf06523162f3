/*
 * Contract for building the IHwcnUpdateLogic that belongs to a given HwcnUpdateMode, with its
 * inputs passed together in one HwcnUpdateLogicContextDto.
 */
namespace Siemens.Welrator.Safety.Core
{
    using Siemens.Welrator.Safety.Core.CommandTarget.Settings;
    using Siemens.Welrator.Safety.Core.ConsistencyCheck;
    using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FwkAndLdr;
    using Siemens.Welrator.Safety.Interface.ServiceContainer;
    using Siemens.Welrator.Safety.Interface.UnusedFailsafeCodeBlocks;

    internal interface IHwcnUpdateLogicFactory
    {
        IHwcnUpdateLogic CreateLogicFor(HwcnUpdateMode mode, HwcnUpdateLogicContextDto contextDto);
    }
}
