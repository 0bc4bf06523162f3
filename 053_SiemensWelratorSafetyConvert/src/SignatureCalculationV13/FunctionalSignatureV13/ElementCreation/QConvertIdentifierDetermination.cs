/*
 * Computes the identifier of a q-convert instance by hashing a fixed constant followed by the
 * context's q-convert index with Crc32.Calc. It also produces a matching debug name and debug
 * parts. Only ParameterType.QConvert is accepted for identifiers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Welrator.Safety.Interface.Common;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal class QConvertIdentifierDetermination : IIdentifierDetermination
    {
        private const uint QConvertConstant = 0x3457;

        #region IIdentifierDetermination Members

        /// <summary>
        /// Any other parameter type throws. A QConvert type without q-convert info in the context
        /// throws in CalculateIdentifier.
        /// </summary>
        public uint GetIdentifier(ParameterType parameterType, IIdentifierContext context)
        {
            switch (parameterType)
            {
                case ParameterType.QConvert:
                    return CalculateIdentifier(context);
                default:
                    throw new FunctionalSignatureException(
                        "Requested the identifier of a q-convert without q-convert-parametertype");
            }
        }

        /// <summary>
        /// Unlike GetIdentifier, this never throws: a wrong type or missing info gives the
        /// Q_CONVERT_!!UNKNOWN!! name. With index 2, the name is Q_CONVERT_2.
        /// </summary>
        public string GetIdentifierName(ParameterType parameterType, IIdentifierContext context)
        {
            switch (parameterType)
            {
                case ParameterType.QConvert:
                    if (!context.HasQConvertInfo)
                        return "Q_CONVERT_!!UNKNOWN!!";
                    return "Q_CONVERT_" + context.QConvertInfo.QConvertIndex.ToString();
                default:
                    return "Q_CONVERT_!!UNKNOWN!!";
            }
        }

        /// <summary>
        /// With info present, the parts are the constant and the index, both in invariant culture;
        /// otherwise there is a single !!UNKNOWN!! part.
        /// </summary>
        string[] IIdentifierDetermination.GetDebugInfoFor(ParameterType parameterType, IIdentifierContext context)
        {
            switch (parameterType)
            {
                case ParameterType.QConvert:
                    return !context.HasQConvertInfo
                        ? new[] {"!!UNKNOWN!!"}
                        : new[]
                        {
                            QConvertConstant.ToString(CultureInfo.InvariantCulture),
                            context.QConvertInfo.QConvertIndex.ToString(CultureInfo.InvariantCulture)
                        };
                default:
                    return new[] {"!!UNKNOWN!!"};
            }
        }

        #endregion

        private uint CalculateIdentifier(IIdentifierContext context)
        {
            if (context.HasQConvertInfo)
                return CalculateForQConvert(context.QConvertInfo);
            throw new FunctionalSignatureException("Requested the identifier of a q-convert without q-convert-info");
        }

        /// <summary>
        /// The constant is a uint, so it contributes four bytes in platform byte order, followed by
        /// the bytes of the index. Swapping that order changes the identifier.
        /// </summary>
        private uint CalculateForQConvert(QConvertInfo qConvertInfo)
        {
            var crcInput = new List<byte>();
            crcInput.AddRange(BitConverter.GetBytes(QConvertConstant));
            crcInput.AddRange(BitConverter.GetBytes(qConvertInfo.QConvertIndex));
            return Crc32.Calc(crcInput.ToArray());
        }
    }
}
