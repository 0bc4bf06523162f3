using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER
{
    /// <summary>
    /// A cover schema that converts the qualifiers of the channels of cover modules.
    /// </summary>
    public interface IQualifierConvertSchema : IDriverConceptSchema<ICoverModule>
    {
        IEnumerable<ICoverChannel> Channels { get; }
    }
}
