/*
 * Chain element with init, close and redundancy level operations for an interface submodule; the
 * settable NextChainElement links the elements into a chain.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    internal interface IDecentralRedundancyChainElement
    {
        void InitActions(IConfigBase interfaceSubmodule);
        void CloseActions(IConfigBase interfaceSubmodule);
        RedundancyLevel RedundancyLevel(IConfigBase interfaceSubmodule);
        IDecentralRedundancyChainElement NextChainElement { get; set; }
    }
}
