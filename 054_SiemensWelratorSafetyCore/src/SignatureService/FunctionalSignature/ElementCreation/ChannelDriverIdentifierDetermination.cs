/*
 * Derives a channel driver parameter's identifier as a Crc32.Calc checksum over a byte sequence.
 * The bytes are built from a fixed constant, the channel's index in its direction, the name of its
 * ProfisafeDataType, an input flag and a passivation flag, all read from the IDiverseFChannel held
 * in the identifier context. GetDebugInfoFor returns the same five inputs as text and
 * GetIdentifierName a short label, so the three methods must change together to stay consistent.
 * Only ParameterType.Channel is accepted: identifier requests for other types, or without a
 * channel in the context, throw, while the debug and name methods fall back to "!!UNKNOWN!!".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class ChannelDriverIdentifierDetermination : IIdentifierDetermination
    {
        /// <summary>
        /// Fixed leading value of the hashed sequence, contributing four bytes, and also reported
        /// as the first debug entry.
        /// </summary>
        private const uint ChannelConstant = 0x000005DB;

        public uint GetIdentifier(ParameterType parameterType, IIdentifierContext context)
        {
            if (parameterType == ParameterType.Channel)
            {
                return CalculateIdentifier(context);
            }

            throw new FunctionalSignatureException("Requested the identifier of a parameter which is not a channeldriver");
        }

        string[] IIdentifierDetermination.GetDebugInfoFor(ParameterType parameterType, IIdentifierContext context)
        {
            // The entries mirror, in the same order, the values CalculateIdentifier feeds into the
            // checksum, but as decimal or enum text rather than raw bytes.
            if(parameterType == ParameterType.Channel && context.HasContextObject<IDiverseFChannel>())
            {
                IDiverseFChannel diverseFChannel = context.GetContextObject<IDiverseFChannel>();
                IDiverseFModule diverseFModule = diverseFChannel.DiverseFModule;
                return new string[]{
                    ChannelConstant.ToString(CultureInfo.InvariantCulture),
                    ParameterResolver.GetChannelIndexInMyDirection(diverseFChannel).ToString(CultureInfo.InvariantCulture),
                    diverseFChannel.ProfisafeDataType.ToString(),
                    ((byte)(diverseFChannel.ChannelIsInput ? 1 : 0)).ToString( CultureInfo.InvariantCulture),
                    ((diverseFModule.HasQualifiers && !diverseFModule.FCrcSeedSupported && diverseFModule.ChannelPassivationSetting == 1) ? (byte)1 : (byte)0).ToString( CultureInfo.InvariantCulture)
                };
            }
            return new string[]
            {
                "!!UNKNOWN!!"
            };
        }


        public string GetIdentifierName(ParameterType parameterType, IIdentifierContext context)
        {
            if(parameterType== ParameterType.Channel && context.HasContextObject<IDiverseFChannel>())
            {
                // For example, a channel index of 3 yields "CH_3".
                return "CH_" + ParameterResolver.GetChannelIndexInMyDirection(context.GetContextObject<IDiverseFChannel>()).ToString();
            }
            return "!!UNKNOWN!!";
        }

        private static uint CalculateIdentifier(IIdentifierContext context)
        {
            if (context.HasContextObject<IDiverseFChannel>())
            {
                IDiverseFChannel diverseFChannel = context.GetContextObject<IDiverseFChannel>();
                IDiverseFModule diverseFModule = diverseFChannel.DiverseFModule;
                List<byte> values = new List<byte>();
                // BitConverter writes the uint in the platform's byte order, so the checksum input
                // follows that order.
                values.AddRange(BitConverter.GetBytes(ChannelConstant));
                values.AddRange(BitConverter.GetBytes(ParameterResolver.GetChannelIndexInMyDirection(diverseFChannel)));
                ProfisafeDataType type = diverseFChannel.ProfisafeDataType;
                // Each character of the enum value's name is narrowed to one byte, keeping only
                // the low eight bits of its UTF-16 code; FLinkCoverIdentifierDetermination, by
                // contrast, hashes two bytes per character.
                values.AddRange(type.ToString().ToCharArray().Select(t => (byte)t));
                values.Add((byte)(diverseFChannel.ChannelIsInput ? 1 : 0));
                // The flag is 1 only when HasQualifiers is set, FCrcSeedSupported is not, and
                // ChannelPassivationSetting equals 1; GetDebugInfoFor repeats this expression and
                // must stay identical.
                values.Add((diverseFModule.HasQualifiers && !diverseFModule.FCrcSeedSupported && diverseFModule.ChannelPassivationSetting == 1) ? (byte)1 : (byte)0);
                return Crc32.Calc(values.ToArray());
            }

            throw new FunctionalSignatureException("Requested the identifier of an channeldriver without channel information");
        }
    }
}
