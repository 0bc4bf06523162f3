using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER
{
    /// <summary>
    /// A cover driver schema whose instances are bound to channels of cover modules.
    /// </summary>
    public interface IChannelDriverSchema : IDriverConceptSchema<ICoverModule>
    {
        IEnumerable<ICoverChannel> Channels { get; }
    }
}
