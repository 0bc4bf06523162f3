/*
 * Computes the identifier of a Q-convert parameter as a CRC32 over a fixed constant followed by
 * the Q-convert index from the QConvertInfo in the context. GetIdentifier accepts only the
 * QConvert parameter type and requires a QConvertInfo, and throws otherwise. The name and debug
 * methods return placeholder text in those cases instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Welrator.Safety.Interface.Common;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class QConvertIdentifierDetermination : IIdentifierDetermination
    {
        private const uint QConvertConstant = 13399;

        public uint GetIdentifier(ParameterType parameterType, IIdentifierContext context) {
            if (parameterType == ParameterType.QConvert) {
                return CalculateIdentifier(context);
            }
            throw new FunctionalSignatureException("Requested the identifier of a q-convert without q-convert-parametertype");
        }

        public string GetIdentifierName(ParameterType parameterType, IIdentifierContext context) {
            if (parameterType == ParameterType.QConvert && context.HasContextObject<QConvertInfo>()) {
                // The index is formatted with the current culture, so index 4 gives "Q_CONVERT_4".
                // The debug info below uses the invariant culture instead.
                return "Q_CONVERT_" + context.GetContextObject<QConvertInfo>().QConvertIndex.ToString();
            }
            return "Q_CONVERT_!!UNKNOWN!!";
        }

        private uint CalculateIdentifier(IIdentifierContext context) {
            if (context.HasContextObject<QConvertInfo>()) {
                return CalculateForQConvert(context.GetContextObject<QConvertInfo>());
            }

            throw new FunctionalSignatureException("Requested the identifier of a q-convert without q-convert-info");
        }

        private uint CalculateForQConvert(QConvertInfo qConvertInfo) {
            var seed = new List<byte>();
            // The constant's four bytes come first and the index's bytes second, each in machine
            // byte order, so both the order and the platform's endianness shape the CRC.
            seed.AddRange(BitConverter.GetBytes(QConvertConstant));
            seed.AddRange(BitConverter.GetBytes(qConvertInfo.QConvertIndex));
            return Crc32.Calc(seed.ToArray());
        }

        string[] IIdentifierDetermination.GetDebugInfoFor(ParameterType parameterType, IIdentifierContext context)
        {
            if (parameterType == ParameterType.QConvert && context.HasContextObject<QConvertInfo>()) {
                // Returns the two CRC inputs as text, or a one-element placeholder array when they
                // cannot be determined.
                return
                    new[]
                    {
                        QConvertConstant.ToString(CultureInfo.InvariantCulture),
                        context.GetContextObject<QConvertInfo>().QConvertIndex.ToString(CultureInfo.InvariantCulture)
                    };
            }
            return new[] { "!!UNKNOWN!!" };
        }
    }
}
