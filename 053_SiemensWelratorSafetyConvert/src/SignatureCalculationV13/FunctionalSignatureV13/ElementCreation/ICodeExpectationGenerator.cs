/*
 * Generator contract that integrates impacts from channels and qualifier convert infos, then
 * exposes the resulting code template and block template data.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface ICodeExpectationGenerator
    {
        void IntegrateImpacts(IEnumerable<IDiverseFChannel> channels, IEnumerable<QConvertInfo> qualifierConvertInfos);

        CodeTemplate LocalCodeContent { get; }
        IBlockTemplateData LocalTemplateData { get; }
    }
}
