/*
 * Computes the identifier of an FLink cover receive or send block as a Crc32.Calc checksum over
 * the block type's fixed constant followed by the cover name from the IFLinkCoverBlockInfoAccessor
 * in the context. GetDebugInfoFor and GetIdentifierName expose the same two inputs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Common;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class FLinkCoverIdentifierDetermination : IIdentifierDetermination
    {
        /// <summary>
        /// Only these two parameter types are supported; the indexer used by every method throws
        /// KeyNotFoundException for any other type.
        /// </summary>
        private static readonly IDictionary<ParameterType, UInt32> s_InstanceIdentifiers = new Dictionary<ParameterType, UInt32>
        {
            { ParameterType.CommunicationCoverReceiveBlock, 0x00000047},
            { ParameterType.CommunicationCoverSendBlock  , 0x00000043}
        };

        public uint GetIdentifier(ParameterType parameterType, IIdentifierContext context)
        {
            List<byte> values = new List<byte>();
            values.AddRange(BitConverter.GetBytes(s_InstanceIdentifiers[parameterType])); // parameter type identifier
            // Each char contributes two bytes via BitConverter.GetBytes(char), so a name "AB" adds
            // 0x41, 0x00, 0x42, 0x00 on a little-endian platform.
            values.AddRange(context.GetContextObject<IFLinkCoverBlockInfoAccessor>().GetIdentifierName().ToCharArray().SelectMany(BitConverter.GetBytes)); // cover name
            return Crc32.Calc(values.ToArray());
        }

        public string[] GetDebugInfoFor(ParameterType parameterType, IIdentifierContext context)
        {
            return new string[] {
                s_InstanceIdentifiers[parameterType].ToString(CultureInfo.InvariantCulture),
                context.GetContextObject<IFLinkCoverBlockInfoAccessor>().GetIdentifierName()
            };
        }

        public string GetIdentifierName(ParameterType parameterType, IIdentifierContext context)
        {
            return DebugInfoForPlainCodedConstants.GetIdentifierNameFor(s_InstanceIdentifiers[parameterType]) + "_" + context.GetContextObject<IFLinkCoverBlockInfoAccessor>().GetIdentifierName();
        }
    }
}
