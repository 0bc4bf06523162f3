/*
 * Contract generating expected structure for one diverse F-module beneath a parent container
 * element.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface IModuleStructureExpectationGenerator
    {
        void GenerateForModule(IContainerFunctionalElement parentElement, IDiverseFModule module);
    }
}
