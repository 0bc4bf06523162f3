/*
 * Derives a 32-bit identifier for a channel-driver parameter by running CRC32 over a byte
 * sequence. The sequence holds a fixed constant, the channel's index in its direction, the text of
 * its ProfisafeDataType, an input/output flag and a passivation flag taken from the channel's
 * diverse module. GetDebugInfoFor returns the same five values as invariant-culture strings, so a
 * mismatching identifier can be traced back to its input. GetIdentifierName labels the channel
 * "CH_" plus that index. Only ParameterType.Channel with a context that holds a channel is served:
 * otherwise GetIdentifier throws, while the other two methods return "!!UNKNOWN!!".
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    using System.Linq;
    using Interface.FOM;
    using Interface.FOM.SafetyDiversity;
    using Siemens.Welrator.Safety.Interface.Common;
    using System.Globalization;

    internal class ChannelDriverIdentifierDetermination : IIdentifierDetermination
    {
        #region Public/protected methods
        /// <summary>
        /// Non-channel parameter types throw here. A channel parameter whose context lacks channel
        /// information throws inside CalculateIdentifier instead.
        /// </summary>
        public uint GetIdentifier(ParameterType parameterType, IIdentifierContext context)
        {
            if (parameterType == ParameterType.Channel)
            {
                return CalculateIdentifier(context);
            }
            throw new FunctionalSignatureException("Requested the identifier of a parameter which is not a channeldriver");
        }

        /// <summary>
        /// Reachable only through the interface. The five strings must stay in the same order and
        /// hold the same values as the bytes hashed in CalculateIdentifier, or the debug output no
        /// longer explains the identifier.
        /// </summary>
        string[] IIdentifierDetermination.GetDebugInfoFor(ParameterType parameterType, IIdentifierContext context)
        {
            if (parameterType == ParameterType.Channel && context.HasChannel)
            {
                var channel = context.Channel;
                var module = channel.DiverseFModule;
                // The last entry is "1" only when the module has qualifiers, does not support the
                // CRC seed and has ChannelPassivationSetting 1. With HasQualifiers true,
                // FCrcSeedSupported false and setting 2, it is "0".
                return new[] {
                              ChannelConstant.ToString(CultureInfo.InvariantCulture),
                              ParameterResolver.GetChannelIndexInMyDirection(channel).ToString(CultureInfo.InvariantCulture),
                              channel.ProfisafeDataType.ToString(),
                              ((byte)(channel.ChannelIsInput ? 1 : 0)).ToString(CultureInfo.InvariantCulture),
                              (module.HasQualifiers && !module.FCrcSeedSupported && module.ChannelPassivationSetting == 1 ? (byte)1 : (byte)0).ToString(CultureInfo.InvariantCulture)
                             };
            }
            return new[] { "!!UNKNOWN!!" };
        }

        public string GetIdentifierName(ParameterType parameterType, IIdentifierContext context)
        {
            if (parameterType == ParameterType.Channel && context.HasChannel)
            {
                // The index is appended with the current culture's default formatting, unlike the
                // invariant formatting used in the debug info.
                return "CH_" + ParameterResolver.GetChannelIndexInMyDirection(context.Channel);
            }
            return "!!UNKNOWN!!";
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Concatenates the fields in a fixed order and hashes them once. Changing any field, its
        /// encoding or the order changes every channel identifier.
        /// </summary>
        private static uint CalculateIdentifier(IIdentifierContext context)
        {
            if (context.HasChannel)
            {
                var channel = context.Channel;
                var module = channel.DiverseFModule;

                var bytes = new List<byte>();
                // A uint gives four bytes in the platform's byte order. On a little-endian machine
                // 0x5DB contributes DB 05 00 00.
                bytes.AddRange(BitConverter.GetBytes(ChannelConstant));
                // The number of bytes added depends on the declared type of the index returned by
                // ParameterResolver.
                bytes.AddRange(BitConverter.GetBytes(ParameterResolver.GetChannelIndexInMyDirection(channel)));
                // Adds one byte per character of the type's text form. Casting to byte keeps only
                // the low 8 bits of each character, so only characters below 256 are kept exactly.
                bytes.AddRange(channel.ProfisafeDataType.ToString().ToCharArray().Select(character => (byte)character));
                bytes.Add((byte)(channel.ChannelIsInput ? 1 : 0));
                // Same flag as the last debug entry: 1 only for qualifiers present, no CRC seed
                // support and passivation setting 1.
                bytes.Add(module.HasQualifiers && !module.FCrcSeedSupported && module.ChannelPassivationSetting == 1 ? (byte)1 : (byte)0);
                return Siemens.Welrator.Safety.Interface.Common.Crc32.Calc(bytes.ToArray());
            }
            throw new FunctionalSignatureException("Requested the identifier of an channeldriver without channel information");
        }
        #endregion

        /// <summary>
        /// Shared by every channel identifier as its first four hashed bytes and its first debug
        /// entry.
        /// </summary>
        private const uint ChannelConstant = 0x5DB;
    }
}
