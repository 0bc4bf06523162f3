/*
 * Returns fixed identifiers for a set of parameter types from a static table, passing each table
 * value through Crc32.Calc before returning it. The debug info and the identifier name use the raw
 * table value instead. As a result, the debug string built by BaseIdentifierAccessor shows the
 * name, then the CRC-derived identifier, then the raw value in brackets.
 */
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Safety.Interface.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using IIdentifierContext = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.IIdentifierContext;
using IIdentifierDetermination = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.IIdentifierDetermination;
using ParameterType = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.ParameterType;
using DebugInfoForPlainCodedConstants = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.DebugInfoForPlainCodedConstants;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension
{
    /// <summary>
    /// Provides the assigned Identifer for a given ParameterType
    /// </summary>
    internal class ConstantIdentifierDetermination : IIdentifierDetermination
    {
        /// <summary>
        /// Each parameter type maps to a distinct raw value, and the table is shared by all
        /// instances.
        /// </summary>
        private static readonly IDictionary<ParameterType, uint> s_InstanceIdentifiers = new Dictionary<ParameterType, uint>
        {
            { ParameterType.F_CTRL1,                5 },
            { ParameterType.MainSafety,             11 },
            { ParameterType.MainSafety_C,           13 },
            { ParameterType.F_CTRL2,                17 },
            { ParameterType.F_CTRLD,                19 },
            { ParameterType.F_ET_LI,                23 },
            { ParameterType.F_ACK_OP_Plain,         29 },
            { ParameterType.F_ACK_OP_Coded,         31 },
            { ParameterType.F_CPU_Communication_RCV, 37 },
            { ParameterType.F_CPU_Communication_Send, 41 },
            { ParameterType.CommunicationHostBlock,  59 },
            { ParameterType.CommunicationDeviceBlock,  61 },
            { ParameterType.F_CTRL_SM, 73 },
            { ParameterType.F_CTRL_BASEID, 88 },
            { ParameterType.OpcUaProviderLibBlock,   80 },
            { ParameterType.OPC_UA_ServerMethodPre,    83 },
            { ParameterType.OPC_UA_ServerMethodPost,    84 },
            { ParameterType.OpcUaConsumerRequestLibBlock,   81 },
            { ParameterType.OpcUaConsumerResponseLibBlock,  82 },
        };

        /// <summary>
        /// Retrieves the assigned identifier
        /// </summary>
        /// <param name="parameterType">type of functional parameter</param>
        /// <param name="context">Not used here</param>
        /// <returns>the assigned id for the given parameterType</returns>
        public uint GetIdentifier(ParameterType parameterType, IIdentifierContext context)
        {
            // The context argument is ignored, so the identifier depends only on the parameter
            // type.
            if (s_InstanceIdentifiers.TryGetValue(parameterType, out uint currentIdentifier))
            {
                // The raw value is converted to its four bytes by BitConverter in the platform's
                // byte order, and the CRC of those bytes is the identifier. For F_CTRL1, this is
                // Crc32.Calc over the bytes of 5.
                return Crc32.Calc(BitConverter.GetBytes(currentIdentifier));
            }

            // Parameter types that are not in the table fail here with
            // FunctionalSignatureException.
            throw new FunctionalSignatureException(string.Format("Requested the identifier of an unknown parametertype '{0}'", parameterType));
        }

        string[] IIdentifierDetermination.GetDebugInfoFor(ParameterType parameterType, IIdentifierContext context)
        {
            // Returns the raw table value, not the CRC, as the single debug entry. An unknown type
            // throws KeyNotFoundException from the indexer instead of
            // FunctionalSignatureException.
            return new[] { s_InstanceIdentifiers[parameterType].ToString(CultureInfo.InvariantCulture) };
        }

        public string GetIdentifierName(ParameterType parameterType, IIdentifierContext context)
        {
            // The name is looked up by the raw value, not by the CRC result, and unknown types
            // again throw KeyNotFoundException.
            return DebugInfoForPlainCodedConstants.GetIdentifierNameFor(s_InstanceIdentifiers[parameterType]);
        }
    }
}
