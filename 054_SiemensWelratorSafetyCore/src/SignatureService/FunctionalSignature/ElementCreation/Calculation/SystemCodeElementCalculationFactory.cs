/*
 * Chooses the calculator for an operand identificator from the setup's identificator type and
 * passes the same setup to that calculator's constructor. Six types each map to one calculator
 * class. A null setup is rejected first, and any other type ends in NotImplementedException.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Calculation
{
    /// <summary>
    /// Factory for the creation of all operand identificator calculators.
    /// </summary>
    internal class SystemCodeElementCalculationFactory : ISystemCodeElementCalculationFactory
    {
        public IOperandIdentificatorPartCalculator CreateCalculator(IIdentificatorCalculationSetup calculationSetup)
        {
            if (calculationSetup == null)
            {
                throw new ArgumentNullException("calculationSetup");
            }

            // Each call creates a new calculator, and nothing is cached or shared between calls.
            switch (calculationSetup.IdentificatorType)
            {
                case SystemElreViatemSignatureIdentificatorType.Constant:
                    return new ConstantOperandIdentificatorPartCalculator(calculationSetup);
                case SystemElreViatemSignatureIdentificatorType.BlockVariable:
                    return new ModuleDriverOperandIdentificatorPartCalculator(calculationSetup);
                case SystemElreViatemSignatureIdentificatorType.CoverFunction:
                    return new CoverBlockOperandIdentificatorCalculator(calculationSetup);
                case SystemElreViatemSignatureIdentificatorType.QConvert:
                    return new QConvertOperandIdentificatorCalculator(calculationSetup);
                case SystemElreViatemSignatureIdentificatorType.ChannelDriver:
                    return new ChannelDriverOperandIdentificatorCalculator(calculationSetup);
                case SystemElreViatemSignatureIdentificatorType.InstanceNameAndModuleId:
                    return new InstanceNameAndIdOperandIdentificatorCalculator(calculationSetup);
                default:
                    // Any identificator type not listed above reaches this branch and throws, so
                    // supporting another type requires a case here.
                    throw new NotImplementedException();
            }
        }
    }
}
