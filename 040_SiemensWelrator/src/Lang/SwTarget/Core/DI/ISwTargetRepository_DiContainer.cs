/*
 * Container contract that hands out the software-target repository built on the data-layer
 * services.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.SwTarget.Core.DOL.Interfaces;
using Siemens.Welrator.Lang.SwTarget.Core.DAC;

namespace Siemens.Welrator.Lang.SwTarget.Core.DI
{
	internal interface ISwTargetRepository_DiContainer
    {
        ISwTargetRepository SwTargetRepository { get; }        
    }
}
