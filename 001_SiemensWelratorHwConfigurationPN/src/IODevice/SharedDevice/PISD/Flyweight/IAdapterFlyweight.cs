/*
 * Shared adapter state: a facade and a list of possible named values, together with a
 * parameterless Invalidate call.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Flyweight
{
    internal interface IAdapterFlyweight
    {
        IHwcnBasicsFacade Facade { get; }

        List<NamedValue> PossibleValues { get; }

        void Invalidate();
    }
}
