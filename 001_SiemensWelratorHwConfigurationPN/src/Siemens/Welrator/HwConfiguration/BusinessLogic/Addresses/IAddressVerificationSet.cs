using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses
{
    /// <summary>
    /// What an address verification is asked for (the object whose addresses, of which IO type, and how, by the values
    /// of <see cref="ChangedAttributes"/>) and, afterwards, what it found.
    /// </summary>
    public interface IAddressVerificationSet
    {
        ICoreObject Addressee { get; set; }

        IoType IoType { get; set; }

        /// <summary>The settings of the verification by name (e.g. <see cref="AddressVerificationMode.ObjectName"/>).</summary>
        IDictionary<string, object> ChangedAttributes { get; }

        /// <summary>The details of the result, as services (e.g. <see cref="IAddressVerificationFreeRangesDetails"/>).</summary>
        IServiceProvider DetailedResult { get; }
    }
}
