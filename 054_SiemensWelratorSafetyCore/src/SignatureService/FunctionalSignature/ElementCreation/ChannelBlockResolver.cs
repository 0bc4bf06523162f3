/*
 * Maps a safety channel to a channel block name and a channel block type by testing rule tables of
 * predicates. Each table is scanned in the dictionary's enumeration order and the first matching
 * predicate gives the result. A channel that no rule matches raises FunctionalSignatureException
 * naming the channel number and module.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.Types.DTypes;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class ChannelBlockResolver : IChannelBlockResolver
    {
        /// <summary>
        /// These constants are the values returned by GetChannelBlockType.
        /// </summary>
        internal const string LpNoRio = "LPNORIO";
        internal const string LpsqNoPass = "LPSQ_NOPASS";
        internal const string LpsqPass = "LPSQ_PASS";
        internal const string XpRio = "XPRIO";
        internal const string XpNoRio = "XPNORIO";
        internal const string Xp123Rio = "XP123RIO";
        internal const string Xp123NoRio = "XP123NORIO";

        /// <summary>
        /// Rules are tested in enumeration order, so each specific rule (passivation True and no
        /// F-CRC seed support) sits before its _NC counterpart, which would otherwise match every
        /// channel of that direction and data type. For example, a Bool input with passivation True
        /// and no seed support gives F_8BOOL_INPUT, while the same channel with seed support falls
        /// through to F_8BOOL_INPUT_NC. Int and LInt outputs and LInt inputs have no passivation
        /// variant. Any other data type matches nothing.
        /// </summary>
        private readonly Dictionary<Predicate<IDiverseFChannel>, string> m_BlockNameDecisionRules =
            new Dictionary<Predicate<IDiverseFChannel>, string>
            {
                {
                    t => t.ChannelIsInput &&
                         t.DiverseFModule.ChannelPassivationSetting == (uint) F_PassivationWithRetentionSetting.True &&
                         t.ProfisafeDataType == ProfisafeDataType.Bool && !t.DiverseFModule.FCrcSeedSupported,
                    "F_8BOOL_INPUT"
                },
                {
                    t => t.ChannelIsInput && t.ProfisafeDataType == ProfisafeDataType.Bool, "F_8BOOL_INPUT_NC"
                },
                {
                    t => !t.ChannelIsInput &&
                         t.DiverseFModule.ChannelPassivationSetting ==
                         (uint) F_PassivationWithRetentionSetting.True &&
                         t.ProfisafeDataType == ProfisafeDataType.Bool && !t.DiverseFModule.FCrcSeedSupported,
                    "F_8BOOL_OUTPUT"
                },
                {
                    t => !t.ChannelIsInput && t.ProfisafeDataType == ProfisafeDataType.Bool, "F_8BOOL_OUTPUT_NC"
                },
                {
                    t => t.ChannelIsInput &&
                         t.DiverseFModule.ChannelPassivationSetting ==
                         (uint) F_PassivationWithRetentionSetting.True &&
                         t.ProfisafeDataType == ProfisafeDataType.Int && !t.DiverseFModule.FCrcSeedSupported,
                    "F_INT_INPUT"
                },
                {
                    t => t.ChannelIsInput && t.ProfisafeDataType == ProfisafeDataType.Int, "F_INT_INPUT_NC"
                },
                {
                    t => t.ChannelIsInput && t.ProfisafeDataType == ProfisafeDataType.LInt, "F_DINT_INPUT"
                },
                {
                    t => !t.ChannelIsInput && t.ProfisafeDataType == ProfisafeDataType.Int, "F_INT_OUTPUT"
                },
                {
                    t => !t.ChannelIsInput && t.ProfisafeDataType == ProfisafeDataType.LInt, "F_DINT_OUTPUT"
                }
            };

        /// <summary>
        /// The first three rules cover modules without F-CRC seed support, split by qualifiers and,
        /// when qualifiers exist, by a passivation setting of exactly True or False. The other four
        /// rules cover seed-supporting modules by qualifiers and UseXp123. A module without seed
        /// support that has qualifiers and a passivation value other than True or False matches no
        /// rule.
        /// </summary>
        private readonly Dictionary<Predicate<IDiverseFChannel>, string> m_BlockTypeDecisionRules =
            new Dictionary<Predicate<IDiverseFChannel>, string>
            {
                {t => !t.DiverseFModule.FCrcSeedSupported && !t.DiverseFModule.HasQualifiers, LpNoRio},
                {
                    t => !t.DiverseFModule.FCrcSeedSupported && t.DiverseFModule.HasQualifiers &&
                         t.DiverseFModule.ChannelPassivationSetting == (uint) F_PassivationWithRetentionSetting.False,
                    LpsqNoPass
                },
                {
                    t => !t.DiverseFModule.FCrcSeedSupported && t.DiverseFModule.HasQualifiers &&
                         t.DiverseFModule.ChannelPassivationSetting ==
                         (uint) F_PassivationWithRetentionSetting.True, LpsqPass
                },
                {
                    t => t.DiverseFModule.FCrcSeedSupported && !t.DiverseFModule.HasQualifiers &&
                         !t.DiverseFModule.UseXp123,
                    XpNoRio
                },
                {
                    t => t.DiverseFModule.FCrcSeedSupported && t.DiverseFModule.HasQualifiers &&
                         !t.DiverseFModule.UseXp123,
                    XpRio
                },
                {
                    t => t.DiverseFModule.FCrcSeedSupported && !t.DiverseFModule.HasQualifiers &&
                         t.DiverseFModule.UseXp123,
                    Xp123NoRio
                },
                {
                    t => t.DiverseFModule.FCrcSeedSupported && t.DiverseFModule.HasQualifiers &&
                         t.DiverseFModule.UseXp123,
                    Xp123Rio
                }
            };

        /// <summary>
        /// Returns on the first match, so a channel that matches several rules gets the earliest
        /// one listed.
        /// </summary>
        public string GetChannelBlockName(IDiverseFChannel channel)
        {
            foreach (var item in m_BlockNameDecisionRules)
            {
                if (item.Key.Invoke(channel))
                {
                    return item.Value;
                }
            }

            throw new FunctionalSignatureException(
                $"No channelblock found for channel nr '{channel.ChannelNumber}' in module '{channel.DiverseFModule.NonDiverseFModule.Name}'");
        }

        /// <summary>
        /// Throws instead of returning a default, so a channel configuration that no rule covers
        /// stops generation.
        /// </summary>
        public string GetChannelBlockType(IDiverseFChannel channel)
        {
            foreach (var item in m_BlockTypeDecisionRules)
            {
                if (item.Key.Invoke(channel))
                {
                    return item.Value;
                }
            }

            throw new FunctionalSignatureException(
                $"No channel type found for channel nr '{channel.ChannelNumber}' in module '{channel.DiverseFModule.NonDiverseFModule.Name}'");
        }
    }
}
