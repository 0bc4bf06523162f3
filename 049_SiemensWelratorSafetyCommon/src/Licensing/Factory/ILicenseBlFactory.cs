/*
 * Factory contract creating all licenses keyed by string, plus an ALM invoker.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Common.Licensing.Factory
{
    public interface ILicenseBlFactory
    {
        IDictionary<string, ILicense> CreateAllLicenses();

        IALMInvoker CreateALMInvoker();
    }
}
