/*
 * Exposes the target PLCs of a PISD configuration as an IList.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    internal interface IPisdConfigurationDtoExtended
    {
        IList<ICoreObject> TargetPlcs { get; }
    }
}
