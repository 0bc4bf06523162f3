/*
 * Stateful detector: Initialize takes ident data, and afterwards UsesFModule and UsedFModules
 * report the F modules found for it.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal interface IUsedIOModuleDetector
    {
        void Initialize(IIdentDataAccess identDataAccess);

        bool UsesFModule { get; }

        IEnumerable<IFModule> UsedFModules { get; }
    }
}
