/*
 * Maps five fixed parameter types to constant instance identifiers and returns the CRC32 of each
 * constant's four bytes. The context is ignored throughout. GetIdentifier reports an unmapped type
 * with a FunctionalSignatureException. GetDebugInfoFor and GetIdentifierName index the dictionary
 * directly, so an unmapped type throws KeyNotFoundException there. Names come from
 * DebugInfoForPlainCodedConstants, using the raw constant.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    using Interface.Common;
    using System.Globalization;

    internal class ConstantIdentifierDetermination : IIdentifierDetermination
    {
        #region Data members
        /// <summary>
        /// Static and shared by all instances. Only these five parameter types have identifiers
        /// here.
        /// </summary>
        private static readonly IDictionary<ParameterType, uint> s_InstanceIdentifiers
            = new Dictionary<ParameterType, uint>
                  {
                      {ParameterType.F_CTRL1, 0x5},
                      {ParameterType.MainSafety, 0xB},
                      {ParameterType.MainSafety_C, 0xD},
                      {ParameterType.F_CTRL2, 0x11},
                      {ParameterType.F_CTRLD, 0x13}
                  };
        #endregion

        #region Public/protected methods
        public uint GetIdentifier(ParameterType parameterType, IIdentifierContext context)
        {
            uint instanceIdentifier;
            // For F_CTRL1 the constant 0x5 becomes the bytes 05 00 00 00 on a little-endian
            // machine, and their CRC32 is returned.
            if (s_InstanceIdentifiers.TryGetValue(parameterType, out instanceIdentifier))
            {
                return Siemens.Welrator.Safety.Interface.Common.Crc32.Calc(BitConverter.GetBytes(instanceIdentifier));
            }
            throw new FunctionalSignatureException(string.Format("Requested the identifier of an unknown parametertype '{0}'", parameterType));
        }

        string[] IIdentifierDetermination.GetDebugInfoFor(ParameterType parameterType, IIdentifierContext context)
        {
            // Returns the unhashed constant, for example "11" for MainSafety (0xB).
            return new[] { s_InstanceIdentifiers[parameterType].ToString(CultureInfo.InvariantCulture) };
        }

        public string GetIdentifierName(ParameterType parameterType, IIdentifierContext context)
        {
            return DebugInfoForPlainCodedConstants.GetIdentifierNameFor(s_InstanceIdentifiers[parameterType]);
        }
        #endregion
    }
}
