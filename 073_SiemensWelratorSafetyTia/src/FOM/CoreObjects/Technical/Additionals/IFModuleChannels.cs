/*
 * Exposes a module's IFChannel sequence together with a separate unsigned count of input channels.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal interface IFModuleChannels
    {
        IEnumerable<IFChannel> FChannels { get; }

        uint InputChannelCount { get; }
    }
}
