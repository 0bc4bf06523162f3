/*
 * Declares how an int ring id is derived from a ring's participant collection, such as one
 * returned by IRingCollector.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.DomainManagement.Interfaces
{
    internal interface IRingIdGenerator
    {
        int GetRingId(IConfigObjectCollection ringParticipants);
    }
}
