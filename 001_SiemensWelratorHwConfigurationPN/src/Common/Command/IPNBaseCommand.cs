/*
 * A base command that is also its own ICommandTarget and carries a readable and writable
 * ICommonCommandParameter.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command
{
    internal interface IPNBaseCommand : IBaseCommand, ICommandTarget
    {
        ICommonCommandParameter CommonCommandParameter
        {
            get;
            set;
        }
    }
}
