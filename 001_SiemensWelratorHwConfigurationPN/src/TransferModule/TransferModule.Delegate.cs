/*
 * Declares a parameterless void delegate, so its handlers learn only that a change happened and
 * receive no data about it.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.TransferModule
{
    using Automation.ObjectFrame;
    using Automation.ObjectFrame.DomainServices;
    using BusinessLogic.Constants.AttributeValues;
    using Basics.Basics;
    using Welrator.HwConfiguration.Constants;

    internal delegate void TransferModuleChanged();
}
