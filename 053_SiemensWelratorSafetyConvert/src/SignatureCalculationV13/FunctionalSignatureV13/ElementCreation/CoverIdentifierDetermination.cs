/*
 * Computes identifiers, names and debug info for cover parameters. It first picks the relevant
 * cover block: either the context's block or its partner, depending on the parameter type and the
 * block's direction. The first rule in s_InstanceIdentifiers whose predicate accepts that block
 * supplies a start value from ICodedIdentificationStartValues. BiDirectionOut blocks add
 * OffsetForInOutSendPart to that value. The identifier is the CRC32 of the start value's four
 * bytes followed by the selected block module's Crc7 bytes. Names come from the cover module's
 * shadow instance for BiDirectionOut and from its user-relevant instance otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Globalization;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal class CoverIdentifierDetermination : IIdentifierDetermination
    {
        #region Constructor
        public CoverIdentifierDetermination(ICodedIdentificationStartValues codedIdentificationStartValues)
        {
            m_CodedIdentificationStartValues = codedIdentificationStartValues;
        }

        #endregion

        #region Public/protected methods
        public uint GetIdentifier(ParameterType parameterType, IIdentifierContext context)
        {
            // Throws when the context has no cover block, and also when the selected block's
            // direction matches neither rule.
            if (context.HasCoverBlock)
            {
                // May return the partner cover, so PartnerCover must be set for bidirectional
                // covers.
                var blockInfoAccessor = GetRelatedCoverBlock(parameterType, context.CoverBlock);

                foreach (var coverInstanceIdentifier in s_InstanceIdentifiers)
                {
                    if (coverInstanceIdentifier.Key.Invoke(blockInfoAccessor))
                    {
                        var inBytes = new List<byte>();
                        // The start value is computed from the context's own cover block module,
                        // while the Crc7 below comes from the selected block's module. For a
                        // partner these may be different modules.
                        inBytes.AddRange(BitConverter.GetBytes(coverInstanceIdentifier.Value.Invoke(m_CodedIdentificationStartValues, context)));
                        inBytes.AddRange(BitConverter.GetBytes(blockInfoAccessor.GetModule().Crc7));
                        return Siemens.Welrator.Safety.Interface.Common.Crc32.Calc(inBytes.ToArray());
                    }
                }
            }

            throw new FunctionalSignatureException("Requested the identifier of an coverblock without cover information");
        }

        public string GetIdentifierName(ParameterType parameterType, IIdentifierContext context)
        {
            if (context.HasCoverBlock)
            {
                var blockInfoAccessor = GetRelatedCoverBlock(parameterType, context.CoverBlock);
                var module = blockInfoAccessor.GetModule();
                // Uses the selected block's direction to choose between the shadow and
                // user-relevant instance names of its module's cover module.
                return GetBlockNameFromNonDiverseFModule(blockInfoAccessor.GetDirectionType(), module.NonDiverseFModule.GetDriverConceptModule<ICoverModule>());
            }
            return "!!UNKNOWN!!";
        }

        string[] IIdentifierDetermination.GetDebugInfoFor(ParameterType parameterType, IIdentifierContext context)
        {
            if (context.HasCoverBlock)
            {
                var blockInfoAccessor = GetRelatedCoverBlock(parameterType, context.CoverBlock);

                foreach (var coverInstanceIdentifier in s_InstanceIdentifiers)
                {
                    if (coverInstanceIdentifier.Key.Invoke(blockInfoAccessor))
                    {
                        // The two strings are the unhashed inputs of GetIdentifier in the same
                        // order: start value (plus offset for BiDirectionOut), then Crc7.
                        return new[] { coverInstanceIdentifier.Value.Invoke(m_CodedIdentificationStartValues, context).ToString(CultureInfo.InvariantCulture), 
                        blockInfoAccessor.GetModule().Crc7.ToString(CultureInfo.InvariantCulture)};
                    }
                }
            }
            return new[] { "!!UNKNOWN!!" };
        }
        #endregion

        #region Private methods
        private string GetBlockNameFromNonDiverseFModule(DirectionType directionType, ICoverModule iCoverModule)
        {

            // A BiDirectionOut block without a shadow instance returns "!!UNKNOWN!!". It does not
            // fall back to the user-relevant instance.
            if (directionType == DirectionType.BiDirectionOut)
            {
                if (iCoverModule.HasShadowInstance)
                {
                    return iCoverModule.ShadowInstance.Name;
                }
            }
            else if (iCoverModule.HasUserRelevantInstance)
            {
                return iCoverModule.UserRelevantInstance.Name;
            }
            return "!!UNKNOWN!!";
        }

        /// <summary>
        /// Example: CoverOut on a BiDirectionIn block returns its partner, CoverOut on a
        /// BiDirectionOut block returns the block itself, and CoverOut on a single-direction block
        /// throws. CoverIn or Cover on a BiDirectionOut block returns the partner, and on any other
        /// direction returns the block itself. All other parameter types throw.
        /// </summary>
        private ICoverBlockInfoAccessor GetRelatedCoverBlock(ParameterType parameterType, ICoverBlockInfoAccessor relatedCoverBlock)
        {
            if (parameterType == ParameterType.CoverOut)
            {
                if (relatedCoverBlock.GetDirectionType() == DirectionType.BiDirectionIn)
                {
                    return relatedCoverBlock.GetPartnerCover();
                }
                if (relatedCoverBlock.GetDirectionType() == DirectionType.BiDirectionOut)
                {
                    return relatedCoverBlock;
                }
                throw new FunctionalSignatureException("Requested the identifier of an unknown sh cover instance");
            }
            else if (parameterType == ParameterType.CoverIn || parameterType == ParameterType.Cover)
            {
                if (relatedCoverBlock.GetDirectionType() == DirectionType.BiDirectionOut)
                {
                    return relatedCoverBlock.GetPartnerCover();
                }
                return relatedCoverBlock;
            }
            throw new FunctionalSignatureException("Requested the identifier of an unknown cover instance");
        }
        #endregion

        #region Static methods
        /// <summary>
        /// Uses the context's cover block module, not the block chosen by GetRelatedCoverBlock.
        /// </summary>
        private static uint CalculateIdentifier(ICodedIdentificationStartValues startValues, IIdentifierContext context)
        {
            if (context.HasCoverBlock)
            {
                return startValues.CalculateStartValue(context.CoverBlock.GetModule());
            }

            throw new FunctionalSignatureException("Requested the identifier of an cover without cover information");
        }
        #endregion

        #region Data members
        /// <summary>
        /// The two predicates cover disjoint directions, so at most one rule matches any block and
        /// enumeration order does not affect the result. Delegate keys are only enumerated, never
        /// looked up.
        /// </summary>
        private static readonly IDictionary<Predicate<ICoverBlockInfoAccessor>, Func<ICodedIdentificationStartValues, IIdentifierContext, uint>> s_InstanceIdentifiers
            = new Dictionary<Predicate<ICoverBlockInfoAccessor>, Func<ICodedIdentificationStartValues, IIdentifierContext, uint>>
                  {
                      {c =>  c.GetDirectionType() == DirectionType.SingleDirectionIn || c.GetDirectionType() == DirectionType.BiDirectionIn || c.GetDirectionType() == DirectionType.SingleDirectionOut, CalculateIdentifier},
                      {c => c.GetDirectionType() == DirectionType.BiDirectionOut, (sv, c) => CalculateIdentifier(sv, c) + sv.OffsetForInOutSendPart}
                  };

        private readonly ICodedIdentificationStartValues m_CodedIdentificationStartValues;
        #endregion
    }
}
