using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>
    /// Which side of an interface the nodes asked for lie on: towards the device or towards the network.
    /// </summary>
    [Flags]
    public enum NodeDirectionFlags
    {
        // Guess: the values; callers pass them on as ints and name only the two directions.
        TowardsDevice = 1,
        TowardsNetwork = 2
    }
}
