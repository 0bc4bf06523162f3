/*
 * Computes identifiers for module-driver instances from the context's module. A receive or send
 * constant and the module's seed value from the coded start values are turned into bytes and
 * hashed with Crc32.Calc. The same constant and seed also form the debug parts, and the constant
 * selects the debug name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess;
using Siemens.Welrator.Safety.Interface.Common;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal class ModuleDriverIdentifierDetermination : IIdentifierDetermination
    {
        private readonly ICodedIdentificationStartValues m_CodedIdentificationStartValues;

        /// <summary>
        /// Static table shared by all instances. Each entry fixes the constant for its parameter
        /// type and defers to CalculateIdentifier with the instance's start values and the caller's
        /// context.
        /// </summary>
        private static readonly IDictionary
            <ParameterType, Func<ICodedIdentificationStartValues, IIdentifierContext, uint>> s_InstanceIdentifiers =
                new Dictionary<ParameterType, Func<ICodedIdentificationStartValues, IIdentifierContext, uint>>
                {
                    {
                        ParameterType.ReceiveModule,
                        (sv, t) => CalculateIdentifier(sv, ReceiveConstant, t)
                    },
                    {
                        ParameterType.SendModule,
                        (sv, t) => CalculateIdentifier(sv, SendConstant, t)
                    }
                };
        
        private const int ReceiveConstant = 3;
        private const int SendConstant = 7;

        public ModuleDriverIdentifierDetermination(ICodedIdentificationStartValues codedIdentificationStartValues)
        {
            m_CodedIdentificationStartValues = codedIdentificationStartValues;
        }

        #region IIdentifierDetermination Members

        /// <summary>
        /// Parameter types missing from the table, meaning anything besides ReceiveModule and
        /// SendModule, yield 0 rather than an error.
        /// </summary>
        public uint GetIdentifier(ParameterType parameterType, IIdentifierContext context)
        {
            Func<ICodedIdentificationStartValues, IIdentifierContext, uint> identifyInstance;
            if (s_InstanceIdentifiers.TryGetValue(parameterType, out identifyInstance))
                return identifyInstance(m_CodedIdentificationStartValues, context);

            return default(uint);
        }

        /// <summary>
        /// Any type other than ReceiveModule is reported with the send constant. Without a module,
        /// the seed part reads !!UNKNOWN!! instead of throwing as GetIdentifier would.
        /// </summary>
        string[] IIdentifierDetermination.GetDebugInfoFor(ParameterType parameterType, IIdentifierContext context)
        {
            return new[]
            {
                (parameterType == ParameterType.ReceiveModule ? ReceiveConstant : SendConstant).ToString(
                    CultureInfo.InvariantCulture),
                context.HasModule
                    ? m_CodedIdentificationStartValues.GetCrcSeedSupportedValue(context.Module).ToString(
                        CultureInfo.InvariantCulture)
                    : "!!UNKNOWN!!"
            };
        }

        public string GetIdentifierName(ParameterType parameterType, IIdentifierContext context)
        {
            return DebugInfoForPlainCodedConstants.GetIdentifierNameFor((uint)(parameterType == ParameterType.ReceiveModule
                ? ReceiveConstant
                : SendConstant));
        }

        #endregion

        /// <summary>
        /// The constant is widened to uint, so BitConverter gives four bytes in platform byte
        /// order, followed by the bytes of the seed value. For ReceiveModule on a little-endian
        /// machine, the input starts 03 00 00 00. Without a module in the context, this throws
        /// FunctionalSignatureException.
        /// </summary>
        private static uint CalculateIdentifier(ICodedIdentificationStartValues codedIdentificationStartValues,
            uint constant,
            IIdentifierContext context)
        {
            if (context.HasModule)
            {
                var crcInput = new List<byte>();
                crcInput.AddRange(BitConverter.GetBytes(constant));
                crcInput.AddRange(BitConverter.GetBytes(codedIdentificationStartValues.GetCrcSeedSupportedValue(context.Module)));
                return Crc32.Calc(crcInput.ToArray());
            }
            throw new FunctionalSignatureException("Requested the identifier of an moduledriver without module information");
        }
    }
}
