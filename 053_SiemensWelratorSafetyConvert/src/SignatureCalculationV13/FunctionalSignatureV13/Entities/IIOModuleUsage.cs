/*
 * Reports whether F modules are used and which ones; it has the same shape as
 * IUsedIOModuleDetector without Initialize.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal interface IIOModuleUsage
    {
        bool UsesFModule { get; }

        IEnumerable<IFModule> UsedFModules { get; }
    }
}
