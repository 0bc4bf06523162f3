/*
 * Computes numeric identifiers for module driver receive and send parameters. Each is a CRC32 over
 * a fixed per-direction constant and the CRC seed value that the start-value provider returns for
 * the diverse F-module in the context. GetIdentifier looks up the parameter type in a static table
 * of delegates. Each delegate calls CalculateIdentifier with its constant and this instance's
 * start values. GetIdentifierName and GetDebugInfoFor report the same constant and seed, so their
 * output matches the checksum inputs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.Common;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class ModuleDriverIdentifierDetermination : IIdentifierDetermination
    {
        private const int ReceiveConstant = 3;
        private const int SendConstant = 7;

        private readonly ICodedIdentificationStartValues m_CodedIdentificationStartValues;

        public ModuleDriverIdentifierDetermination(ICodedIdentificationStartValues codedIdentificationStartValues) {
            m_CodedIdentificationStartValues = codedIdentificationStartValues;
        }

        /// <summary>
        /// Only ReceiveModule and SendModule are in the table. Any other type yields 0 instead of
        /// an exception.
        /// </summary>
        public uint GetIdentifier(ParameterType parameterType, IIdentifierContext context) {
            Func<ICodedIdentificationStartValues, IIdentifierContext, uint> identifierCreationFunc;
            if (s_InstanceIdentifiers.TryGetValue(parameterType, out identifierCreationFunc)) {
                return identifierCreationFunc(m_CodedIdentificationStartValues, context);
            }
            return 0;
        }

        public string GetIdentifierName(ParameterType parameterType, IIdentifierContext context) {
            // Any type other than ReceiveModule is named with the send constant.
            return DebugInfoForPlainCodedConstants.GetIdentifierNameFor((uint)(parameterType == ParameterType.ReceiveModule
                ? ReceiveConstant
                : SendConstant));
        }

        /// <summary>
        /// The delegates are static, so the start values are passed to them as an argument instead
        /// of being read from the instance field.
        /// </summary>
        private static readonly IDictionary<ParameterType, Func<ICodedIdentificationStartValues, IIdentifierContext, uint>>
            s_InstanceIdentifiers = new Dictionary<ParameterType, Func<ICodedIdentificationStartValues, IIdentifierContext, uint>> {
                {
                    ParameterType.ReceiveModule,
                    (sv, t) => CalculateIdentifier(sv, ReceiveConstant, t)
                },
                {
                    ParameterType.SendModule,
                    (sv, t) => CalculateIdentifier(sv, SendConstant, t)
                }
            };

        /// <summary>
        /// The constant's four BitConverter bytes come first, in machine byte order, followed by
        /// the seed value's bytes. Swapping the two parts changes the CRC.
        /// </summary>
        private static uint CalculateIdentifier(ICodedIdentificationStartValues codedIdentificationStartValues, uint constant, IIdentifierContext context)
        {
                if (context.HasContextObject<IDiverseFModule>()) {
                    var seed = new List<byte>();
                    seed.AddRange(BitConverter.GetBytes(constant));
                    seed.AddRange(BitConverter.GetBytes(codedIdentificationStartValues.GetCrcSeedSupportedValue(context.GetContextObject<IDiverseFModule>())));

                    return Crc32.Calc(seed.ToArray());
                }
                // Without an IDiverseFModule in the context there is no seed, so the request fails
                // with an exception rather than returning a partial identifier.
                throw new FunctionalSignatureException("Requested the identifier of an moduledriver without module information");
        }

        string[] IIdentifierDetermination.GetDebugInfoFor(ParameterType parameterType, IIdentifierContext context)
        {
            // The first element is the constant as invariant text, for example "3" for
            // ReceiveModule. The second is the seed value, or "!!UNKNOWN!!" when the context holds
            // no module.
            return new[]
            {
                (parameterType == ParameterType.ReceiveModule
                    ? ReceiveConstant
                    : SendConstant).ToString(CultureInfo.InvariantCulture),
                context.HasContextObject<IDiverseFModule>()
                    ? m_CodedIdentificationStartValues.GetCrcSeedSupportedValue(context.GetContextObject<IDiverseFModule>()).ToString(CultureInfo.InvariantCulture)
                    : "!!UNKNOWN!!"
            };
        }
    }
}
