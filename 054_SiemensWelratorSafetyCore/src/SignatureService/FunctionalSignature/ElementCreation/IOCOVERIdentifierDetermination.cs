/*
 * Computes a cover block's identifier as a Crc32.Calc checksum over two values. The first is a
 * start value that ICodedIdentificationStartValues derives from the module of the context's cover
 * block, raised by OffsetForInOutSendPart for bidirectional send parts; the second is the Crc7 of
 * the selected block's module. GetRelatedCoverBlock first picks either the
 * IIoCoverBlockInfoAccessor in the context or its partner, according to the requested parameter
 * type. A predicate table over the chosen block's direction then selects the start value function.
 * GetDebugInfoFor reports the same two values as text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class IoCoverIdentifierDetermination : IIdentifierDetermination
    {
        /// <summary>
        /// Keys are predicates on the selected block's direction, scanned in enumeration order with
        /// the first match used; the two predicates cover disjoint directions, so at most one
        /// applies. For BiDirectionOut the start value plus OffsetForInOutSendPart is used, and
        /// this uint sum wraps in an unchecked context. A direction matching neither predicate
        /// makes GetIdentifier throw and GetDebugInfoFor return "!!UNKNOWN!!".
        /// </summary>
        private static readonly IDictionary<Predicate<IIoCoverBlockInfoAccessor>, Func<ICodedIdentificationStartValues, IIdentifierContext, uint>> s_InstanceIdentifiers = new Dictionary<Predicate<IIoCoverBlockInfoAccessor>, Func<ICodedIdentificationStartValues, IIdentifierContext, uint>>
        {
            {c => c.GetDirectionType() == DirectionType.SingleDirectionIn ||
                c.GetDirectionType() == DirectionType.BiDirectionIn ||
                c.GetDirectionType() == DirectionType.SingleDirectionOut, CalculateIdentifier },
            {c => c.GetDirectionType() == DirectionType.BiDirectionOut, (sv, c) => CalculateIdentifier(sv,c)+sv.OffsetForInOutSendPart }
        };

        private readonly ICodedIdentificationStartValues m_CodedIdentificationStartValues;
        public IoCoverIdentifierDetermination(ICodedIdentificationStartValues codedIdentificationStartValues)
        {
            m_CodedIdentificationStartValues = codedIdentificationStartValues;
        }

        public uint GetIdentifier(ParameterType parameterType, IIdentifierContext context)
        {
            if (context.HasContextObject<IIoCoverBlockInfoAccessor>())
            {
                // The predicate below tests this related block, while the start value function
                // reads the module of the context's own block and the Crc7 comes from the related
                // block.
                IIoCoverBlockInfoAccessor coverBlock = GetRelatedCoverBlock(parameterType, context.GetContextObject<IIoCoverBlockInfoAccessor>());
                foreach (KeyValuePair<Predicate<IIoCoverBlockInfoAccessor>, Func<ICodedIdentificationStartValues, IIdentifierContext, uint>> predicateFunctionPair in s_InstanceIdentifiers)
                {
                    if (predicateFunctionPair.Key(coverBlock))
                    {
                        List<byte> values = new List<byte>();
                        values.AddRange(BitConverter.GetBytes(predicateFunctionPair.Value(m_CodedIdentificationStartValues, context))); // parameter type identifier
                        values.AddRange(BitConverter.GetBytes(coverBlock.GetModule().Crc7)); // FID value
                        return Crc32.Calc(values.ToArray());
                    }
                }
            }

            throw new FunctionalSignatureException("Requested the identifier of an coverblock without cover information");
        }

        public string GetIdentifierName(ParameterType parameterType, IIdentifierContext context)
        {
            if(context.HasContextObject<IIoCoverBlockInfoAccessor>())
            {
                IIoCoverBlockInfoAccessor coverBlock = GetRelatedCoverBlock(parameterType, context.GetContextObject<IIoCoverBlockInfoAccessor>());
                Interface.FOM.SafetyDiversity.IDiverseFModule module = coverBlock.GetModule();
                // The name comes from the non-diverse counterpart of the related block's module,
                // through its ICoverModule driver concept.
                ICoverModule nonDiverseCoverModule = module.NonDiverseFModule.GetDriverConceptModule<ICoverModule>();
                return GetBlockNameFromNonDiverseFModule(coverBlock.GetDirectionType(), nonDiverseCoverModule);
            }
            return "!!UNKNOWN!!";
        }

        string[] IIdentifierDetermination.GetDebugInfoFor(ParameterType parameterType, IIdentifierContext context)
        {
            // Unlike GetIdentifier, this falls back to "!!UNKNOWN!!", although
            // GetRelatedCoverBlock can still throw for an unsupported parameter type or direction.
            if (context.HasContextObject<IIoCoverBlockInfoAccessor>())
            {
                IIoCoverBlockInfoAccessor coverBlock = GetRelatedCoverBlock(parameterType, context.GetContextObject<IIoCoverBlockInfoAccessor>());
                foreach (KeyValuePair<Predicate<IIoCoverBlockInfoAccessor>, Func<ICodedIdentificationStartValues, IIdentifierContext, uint>> predicateFunctionPair in s_InstanceIdentifiers)
                {
                    if (predicateFunctionPair.Key(coverBlock))
                    {
                        return new string[] {
                        predicateFunctionPair.Value(m_CodedIdentificationStartValues, context).ToString(CultureInfo.InvariantCulture),
                        coverBlock.GetModule().Crc7.ToString(CultureInfo.InvariantCulture)
                    };
                    }
                }
            }
            return new string[] { "!!UNKNOWN!!" };
        }

        /// <summary>
        /// BiDirectionOut blocks are named after the shadow instance and all other directions after
        /// the user-relevant instance; "!!UNKNOWN!!" is returned when the chosen instance is
        /// absent.
        /// </summary>
        private string GetBlockNameFromNonDiverseFModule(DirectionType directionType, ICoverModule iCoverModule)
        {
            if(directionType == DirectionType.BiDirectionOut)
            {
                if(iCoverModule.HasShadowInstance)
                {
                    return iCoverModule.ShadowInstance.Name;
                }
            }
            else
            {
                if (iCoverModule.HasUserRelevantInstance)
                {
                    return iCoverModule.UserRelevantInstance.Name;
                }
            }

            return "!!UNKNOWN!!";
        }

        /// <summary>
        /// Maps the context's block to the block the parameter type refers to. For example,
        /// CoverOut with a BiDirectionIn context block yields its partner, and if that partner is
        /// BiDirectionOut, the second predicate applies and the offset is added. CoverIn or Cover
        /// with a BiDirectionOut block yields the partner; with any other direction they yield the
        /// block itself.
        /// </summary>
        IIoCoverBlockInfoAccessor GetRelatedCoverBlock(ParameterType parameterType, IIoCoverBlockInfoAccessor relatedCoverBlock)
        {
            if (parameterType == ParameterType.CoverOut)
            {
                if (relatedCoverBlock.GetDirectionType() == DirectionType.BiDirectionIn)
                {
                    return relatedCoverBlock.GetPartnerCover();
                }
                else if (relatedCoverBlock.GetDirectionType() == DirectionType.BiDirectionOut)
                {
                    return relatedCoverBlock;
                }

                // CoverOut is resolved only for the two bidirectional directions.
                throw new FunctionalSignatureException("Requested the identifier of an unknown sh cover instance");
            }
            else if (parameterType == ParameterType.CoverIn || parameterType == ParameterType.Cover)
            {
                if (relatedCoverBlock.GetDirectionType() == DirectionType.BiDirectionOut)
                {
                    return relatedCoverBlock.GetPartnerCover();
                }
                else
                {
                    return relatedCoverBlock;
                }
            }

            throw new FunctionalSignatureException("Requested the identifier of an unknown cover instance");

        }

        /// <summary>
        /// Invoked only through the predicate table, whose functions receive the context rather
        /// than the selected block, so the start value always comes from the context's own cover
        /// block.
        /// </summary>
        private static uint CalculateIdentifier(ICodedIdentificationStartValues startValues, IIdentifierContext context)
        {
            if (context.HasContextObject<IIoCoverBlockInfoAccessor>())
            {
                return startValues.CalculateStartValue(context.GetContextObject<IIoCoverBlockInfoAccessor>().GetModule());
            }

            throw new FunctionalSignatureException("Requested the identifier of an cover without cover information");
        }
    }
}
