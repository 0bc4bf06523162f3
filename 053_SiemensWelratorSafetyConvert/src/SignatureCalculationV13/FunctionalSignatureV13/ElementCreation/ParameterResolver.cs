/*
 * Turns a template field name with "{index}" placeholders into a concrete name. Resolve asks one
 * supplier per parameter, chosen by the parameter's type, for a value and an overwrite flag, keys
 * the values by the parameter's Index and then replaces each placeholder. Each supplier reads the
 * identifier context and throws a FunctionalSignatureException when the channel, cover, qualifier
 * byte index or qualifier conversion it needs is absent. GetChannelIndexInMyDirection is public
 * and static, so the channel index can also be computed outside a resolution.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    /// <summary>
    /// Resolves the "{index}" placeholders of a template field name from the identifier context.
    /// The V13 factory builds it without extensions, so it holds the default value suppliers that
    /// 054's DefaultParameterResolverMappingsPlugin gives the newer resolver (channel, covers, data
    /// and qualifier byte/bit indices, qualifier conversion), read from V13's typed context.
    /// </summary>
    internal class ParameterResolver : IParameterResolver
    {
        /// <summary>
        /// Second item of each supplier's tuple: whether the value replaces the whole field name
        /// instead of a single placeholder.
        /// </summary>
        public static bool NoOverwrite = false;
        public static bool Overwrite = true;

        /// <summary>
        /// A parameter type with no entry here makes the dictionary lookup in Resolve throw a
        /// KeyNotFoundException.
        /// </summary>
        private readonly IDictionary<ParameterType, Func<Parameter, IIdentifierContext, Tuple<string, bool>>> m_ParameterValueSuppliers;

        public ParameterResolver()
        {
            m_ParameterValueSuppliers = new Dictionary<ParameterType, Func<Parameter, IIdentifierContext, Tuple<string, bool>>>
            {
                { ParameterType.Channel, GetChannelIndex },
                { ParameterType.CoverIn, GetCoverInName },
                { ParameterType.CoverOut, GetCoverOutName },
                { ParameterType.Cover, GetCoverName },
                { ParameterType.DataByteIndex, GetDataByteIndex },
                { ParameterType.QConvert, GetQConvertIndex },
                { ParameterType.QualifierBitIndex, GetQualifierBitIndex },
                { ParameterType.QualifierByteIndex, GetQualifierByteIndex }
            };
        }

        public string Resolve(string fieldName, List<Parameter> parameters, IIdentifierContext context)
        {
            // Field names without a brace are returned unchanged and no parameter is evaluated.
            if (!fieldName.Contains("{"))
            {
                return fieldName;
            }

            IDictionary<int, Tuple<string, bool>> resolvedValues = new Dictionary<int, Tuple<string, bool>>();
            foreach (var parameter in parameters)
            {
                // Two parameters with the same Index make Add throw an ArgumentException. Example:
                // field "Q{0}_{1}" with a Channel parameter at Index 0 and a DataByteIndex
                // parameter with Index 1 and Inc 1, on channel index 2 whose value byte indices
                // are [4, 6], resolves to "Q2_6".
                resolvedValues.Add(parameter.Index, m_ParameterValueSuppliers[parameter.Type](parameter, context));
            }

            // If any parameter asks to overwrite, the last such value becomes the whole field
            // name; otherwise each "{index}" is replaced.
            var overwriting = resolvedValues.Values.LastOrDefault(t => t.Item2 == Overwrite);
            // Every supplier registered in this class returns NoOverwrite, so here overwriting is
            // always null and the substitution path is taken.
            return overwriting != null ? overwriting.Item1 : SubstituteParameters(fieldName, resolvedValues);
        }

        private static string SubstituteParameters(string fieldName, IDictionary<int, Tuple<string, bool>> parameterValues)
        {
            foreach (var parameterValue in parameterValues)
            {
                // The doubled braces give the literal "{1}" for key 1; a placeholder with no
                // parameter of its index stays in the result unchanged.
                fieldName = fieldName.Replace(string.Format("{{{0}}}", parameterValue.Key), parameterValue.Value.Item1);
            }
            return fieldName;
        }

        private static Tuple<string, bool> GetQualifierByteIndex(Parameter parameter, IIdentifierContext identifierContext)
        {
            // Takes the byte index from the context itself, not from the channel, unlike the
            // qualifier bit index below.
            if (identifierContext.HasByteIndexForQualifiersInProfisafeArray)
            {
                return new Tuple<string, bool>(identifierContext.ByteIndexForQualifiersInProfisafeArray.ToString(CultureInfo.InvariantCulture), NoOverwrite);
            }

            throw new FunctionalSignatureException("Missing channel information at parameter resolution");
        }

        private static Tuple<string, bool> GetQualifierBitIndex(Parameter parameter, IIdentifierContext identifierContext)
        {
            if (identifierContext.HasChannel)
            {
                // The bit index comes from the current channel, so a context without a channel
                // cannot resolve it.
                return new Tuple<string, bool>(identifierContext.Channel.BitIndexForQualifiersInProfisafeArray.ToString(CultureInfo.InvariantCulture), NoOverwrite);
            }

            throw new FunctionalSignatureException("Missing channel information at parameter resolution");
        }

        private static Tuple<string, bool> GetQConvertIndex(Parameter parameter, IIdentifierContext identifierContext)
        {
            if (identifierContext.HasQConvertInfo)
            {
                return new Tuple<string, bool>(identifierContext.QConvertInfo.QConvertIndex.ToString(CultureInfo.InvariantCulture), NoOverwrite);
            }

            throw new FunctionalSignatureException("Missing channel information at parameter resolution");
        }

        private static Tuple<string, bool> GetDataByteIndex(Parameter parameter, IIdentifierContext identifierContext)
        {
            // Inc picks which of the channel's value byte indices is used; an Inc at or beyond
            // their count falls through to the exception. Example: indices [4, 6] with Inc 1 give
            // "6", and with Inc 2 they throw.
            if (identifierContext.HasChannel && identifierContext.Channel.ByteIndicesForValuesInProfisafeArray.Count() > parameter.Inc)
            {
                return new Tuple<string, bool>(identifierContext.Channel.ByteIndicesForValuesInProfisafeArray.ElementAt(parameter.Inc).ToString(CultureInfo.InvariantCulture), NoOverwrite);
            }

            throw new FunctionalSignatureException("Missing channel information at parameter resolution");
        }

        private static Tuple<string, bool> GetCoverName(Parameter parameter, IIdentifierContext identifierContext)
        {
            if (identifierContext.HasCoverBlock)
            {
                // Uses the cover block's own name whatever its direction.
                return new Tuple<string, bool>(identifierContext.CoverBlock.GetName(), NoOverwrite);
            }

            throw new FunctionalSignatureException("Missing cover information at parameter resolution");
        }

        private static Tuple<string, bool> GetCoverInName(Parameter parameter, IIdentifierContext identifierContext)
        {
            if (identifierContext.HasCoverBlock)
            {
                ICoverBlockInfoAccessor cover = null;

                // For an input-direction cover its own name is used, for an output-direction cover
                // its partner's name; any other direction ends in the exception.
                if (identifierContext.CoverBlock.GetDirectionType() == DirectionType.BiDirectionIn)
                {
                    cover = identifierContext.CoverBlock;
                }

                if (identifierContext.CoverBlock.GetDirectionType() == DirectionType.BiDirectionOut)
                {
                    cover = identifierContext.CoverBlock.GetPartnerCover();
                }

                // If GetPartnerCover yields null, the exception follows as well.
                if (cover != null)
                {
                    return new Tuple<string, bool>(cover.GetName(), NoOverwrite);
                }
            }

            throw new FunctionalSignatureException("Missing cover information at parameter resolution");
        }

        private static Tuple<string, bool> GetCoverOutName(Parameter parameter, IIdentifierContext identifierContext)
        {
            if (identifierContext.HasCoverBlock)
            {
                // Same result as GetCoverName: the cover block's own name, with no direction
                // check.
                return new Tuple<string, bool>(identifierContext.CoverBlock.GetName(), NoOverwrite);
            }

            throw new FunctionalSignatureException("Missing cover information at parameter resolution");
        }

        private static Tuple<string, bool> GetChannelIndex(Parameter parameter, IIdentifierContext identifierContext)
        {
            if (identifierContext.HasChannel)
            {
                return new Tuple<string, bool>(GetChannelIndexInMyDirection(identifierContext.Channel).ToString(CultureInfo.InvariantCulture), NoOverwrite);
            }

            throw new FunctionalSignatureException("Missing channel information at parameter resolution");
        }

        /// <summary>
        /// Index among the module's channels of the same direction, ordered by channel number.
        /// </summary>
        public static uint GetChannelIndexInMyDirection(IDiverseFChannel diverseFChannel)
        {
            // Channels are filtered to those with the same ChannelIsInput value and sorted by
            // ChannelNumber, and the given channel is located with IndexOf, so it must be one of
            // its module's channels. Example: inputs numbered 0, 1, 2 and outputs 3, 4; output
            // channel 4 gives index 1.
            return (uint)diverseFChannel.DiverseFModule.DiverseFChannels
                .Where(t => t.ChannelIsInput == diverseFChannel.ChannelIsInput)
                .OrderBy(t => t.ChannelNumber)
                .ToList()
                .IndexOf(diverseFChannel);
        }
    }
}
