using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.PnFunction.CommunicationType
{
    public interface ICommunicationTypesProvider
    {
        /// <summary>The kinds of communication (transfer areas) the interface offers, by their communication type.</summary>
        IDictionary<int, CommunicationClientData> PossibleTypeElements { get; }

        /// <summary>Whether the interface offers the communication type.</summary>
        bool IsValidType(int communicationType);
    }
}
