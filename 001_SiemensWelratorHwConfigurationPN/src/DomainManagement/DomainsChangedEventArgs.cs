using System;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    /// <summary>The type of domains that changed (None: any type).</summary>
    public class DomainsChangedEventArgs : EventArgs
    {
        public DomainsChangedEventArgs(PnDomainType domainType)
        {
            DomainType = domainType;
        }

        public PnDomainType DomainType { get; }
    }
}
