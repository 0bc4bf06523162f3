/*
 * Maps a diverse F-channel to the name and the type of its channel block by testing tables of
 * predicates and returning the value of the first predicate that holds. GetChannelBlockName
 * decides on direction, PROFIsafe data type, the module's passivation setting and whether the
 * module supports the F-CRC seed. GetChannelBlockType decides on seed support, qualifiers and the
 * passivation setting alone. Both methods keep no state, and both throw
 * FunctionalSignatureException when no predicate matches.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal class ChannelBlockResolver : IChannelBlockResolver
    {
        /// <summary>
        /// Rules are tried in the dictionary's enumeration order and the first match wins. Each _NC
        /// predicate also accepts every channel that the stricter rule just above it accepts, so it
        /// serves only as a fallback when it is reached after that rule. Example: a Bool input on a
        /// module with passivation True and no seed support gives F_8BOOL_INPUT, while the same
        /// channel on a seed-supporting module gives F_8BOOL_INPUT_NC. Int outputs, DInt inputs and
        /// DInt outputs have no passivation variant.
        /// </summary>
        private readonly Dictionary<Predicate<IDiverseFChannel>, string> m_BlockNameDecisionRules = new Dictionary<Predicate<IDiverseFChannel>, string>
        {
            {
                (IDiverseFChannel t) => t.ChannelIsInput && t.DiverseFModule.ChannelPassivationSetting == (int)F_PassivationWithRetentionSetting.True && t.ProfisafeDataType == ProfisafeDataType.Bool && !t.DiverseFModule.FCrcSeedSupported,
                "F_8BOOL_INPUT"
            },
            {
                (IDiverseFChannel t) => t.ChannelIsInput && t.ProfisafeDataType == ProfisafeDataType.Bool,
                "F_8BOOL_INPUT_NC"
            },
            {
                (IDiverseFChannel t) => !t.ChannelIsInput && t.DiverseFModule.ChannelPassivationSetting == (int)F_PassivationWithRetentionSetting.True && t.ProfisafeDataType == ProfisafeDataType.Bool && !t.DiverseFModule.FCrcSeedSupported,
                "F_8BOOL_OUTPUT"
            },
            {
                (IDiverseFChannel t) => !t.ChannelIsInput && t.ProfisafeDataType == ProfisafeDataType.Bool,
                "F_8BOOL_OUTPUT_NC"
            },
            {
                (IDiverseFChannel t) => t.ChannelIsInput && t.DiverseFModule.ChannelPassivationSetting == (int)F_PassivationWithRetentionSetting.True && t.ProfisafeDataType == ProfisafeDataType.Int && !t.DiverseFModule.FCrcSeedSupported,
                "F_INT_INPUT"
            },
            {
                (IDiverseFChannel t) => t.ChannelIsInput && t.ProfisafeDataType == ProfisafeDataType.Int,
                "F_INT_INPUT_NC"
            },
            {
                (IDiverseFChannel t) => t.ChannelIsInput && t.ProfisafeDataType == ProfisafeDataType.DInt,
                "F_DINT_INPUT"
            },
            {
                (IDiverseFChannel t) => !t.ChannelIsInput && t.ProfisafeDataType == ProfisafeDataType.Int,
                "F_INT_OUTPUT"
            },
            {
                (IDiverseFChannel t) => !t.ChannelIsInput && t.ProfisafeDataType == ProfisafeDataType.DInt,
                "F_DINT_OUTPUT"
            }
        };

        /// <summary>
        /// These predicates exclude one another, so their order does not change the result.
        /// Example: a module with no seed support, with qualifiers and with passivation False gives
        /// LPSQ_NOPASS. Seed support with qualifiers gives XPRIO whatever the passivation value is.
        /// A module without seed support that has qualifiers and a passivation value other than
        /// True or False matches none of the rules.
        /// </summary>
        private readonly Dictionary<Predicate<IDiverseFChannel>, string> m_BlockTypeDecisionRules = new Dictionary<Predicate<IDiverseFChannel>, string>
        {
            {
                (IDiverseFChannel t) => !t.DiverseFModule.FCrcSeedSupported && !t.DiverseFModule.HasQualifiers,
                "LPNORIO"
            },
            {
                (IDiverseFChannel t) => !t.DiverseFModule.FCrcSeedSupported && t.DiverseFModule.HasQualifiers && t.DiverseFModule.ChannelPassivationSetting == (int)F_PassivationWithRetentionSetting.False,
                "LPSQ_NOPASS"
            },
            {
                (IDiverseFChannel t) => !t.DiverseFModule.FCrcSeedSupported && t.DiverseFModule.HasQualifiers && t.DiverseFModule.ChannelPassivationSetting == (int)F_PassivationWithRetentionSetting.True,
                "LPSQ_PASS"
            },
            {
                (IDiverseFChannel t) => t.DiverseFModule.FCrcSeedSupported && !t.DiverseFModule.HasQualifiers,
                "XPNORIO"
            },
            {
                (IDiverseFChannel t) => t.DiverseFModule.FCrcSeedSupported && t.DiverseFModule.HasQualifiers,
                "XPRIO"
            }
        };


        public string GetChannelBlockName(IDiverseFChannel channel)
        {
            foreach (KeyValuePair<Predicate<IDiverseFChannel>, string> blockNameDecisionRule in m_BlockNameDecisionRules)
            {
                if (blockNameDecisionRule.Key(channel))
                {
                    return blockNameDecisionRule.Value;
                }
            }
            // Reached for a channel whose data type is not Bool, Int or DInt. The message names
            // the channel number and the non-diverse module so the failing channel can be found.
            throw new FunctionalSignatureException($"No channelblock found for channel nr '{channel.ChannelNumber}' in module '{channel.DiverseFModule.NonDiverseFModule.Name}' ");
        }

        public string GetChannelBlockType(IDiverseFChannel channel)
        {
            foreach (KeyValuePair<Predicate<IDiverseFChannel>, string> blockTypeDecisionRule in m_BlockTypeDecisionRules)
            {
                if (blockTypeDecisionRule.Key(channel))
                {
                    return blockTypeDecisionRule.Value;
                }
            }
            // Reached, for example, when a module has qualifiers, lacks seed support and has a
            // passivation value that is neither True nor False.
            throw new FunctionalSignatureException($"No channel type found for channel nr '{channel.ChannelNumber}' in module '{channel.DiverseFModule.NonDiverseFModule.Name}' ");
        }
    }
}
