/*
 * Holds two fixed lookup tables built once in the constructor. One maps each signature type to a
 * bit mask of the groups it belongs to, and the other maps each signature group to the order
 * algorithm used for it. IsSignatureTypeInGroup tests a type's mask against the group's numeric
 * value, and GetOrderAlgorithm reads the group table directly. Both lookups throw
 * KeyNotFoundException for a type or group that is not listed.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    /// <summary> Mapping of SignatureTypes, SignatureTypeGroup and order algorithms </summary>
    internal class FSignatureTypeGroupMappings : IFSignatureTypeGroupMappings
    {
        /// <summary> Mapping of SignatureType to SignatureTypeGroup </summary>        
        private IDictionary<FSignatureType, short> m_Signature2TypeGroupMappings;

        /// <summary> Mapping of SignatureTypeGroup to SignatureOrder </summary>       
        private IDictionary<FSignatureTypeGroup, FSignatureOrderAlgorithm> m_TypeGroup2OrderAlgorithmMappings;

        public FSignatureTypeGroupMappings()
        {
            this.InitializeMappings();
        }

        #region IFSignatureTypeGroupMappings Members

        /// <summary>
        /// Returns SignatureOrder for SignatureTypeGroup
        /// </summary>
        public FSignatureOrderAlgorithm GetOrderAlgorithm(FSignatureTypeGroup signatureTypeGroup)
        {
            return m_TypeGroup2OrderAlgorithmMappings[signatureTypeGroup];
        }
        /// <summary>
        /// Checks whether SignatureType belongs to SignatureTypeGroup
        /// </summary>
        public bool IsSignatureTypeInGroup(FSignatureType signatureType, FSignatureTypeGroup signatureTypeGroup)
        {
            // The test is a bitwise AND of the mask with the group value and is true when any bit
            // is shared. For a mask of 13 (binary 1101), a value of 4 gives 4 and true, while a
            // value of 2 gives 0 and false.
            return (m_Signature2TypeGroupMappings[signatureType] & (short)signatureTypeGroup) > 0;
        }
        #endregion

        #region private methods

        private void InitializeMappings()
        {
            // Fifteen signature types are listed. Types that share a mask, such as the eleven with
            // 13, belong to exactly the same groups.
            this.m_Signature2TypeGroupMappings = new Dictionary<FSignatureType, short>()
            {
                { FSignatureType.IdentitySignature            , (short)13 },
                { FSignatureType.CallSignature                , (short)13 },
                { FSignatureType.InstanceSignature            , (short)13 },
                { FSignatureType.BlockTypeSignature           , (short)13 },
                { FSignatureType.ElementSignature             , (short)13 },
                { FSignatureType.OuterSignature               , (short)13 },
                { FSignatureType.InnerSignature               , (short)13 },
                { FSignatureType.Identificator                , (short)13 },
                { FSignatureType.PositionSignature            , (short)13 },
                { FSignatureType.IdentifierSignature          , (short)13 },
                { FSignatureType.ConcreteSignature            , (short)13 },
                { FSignatureType.SystemSignature              , (short)2 },
                { FSignatureType.CompileSignature             , (short)8 },
                { FSignatureType.InputExpectationCompileSignature             , (short)8 },
                { FSignatureType.OutputExpectationCompileSignature             , (short)8 },
            };

            // Only three groups have an order algorithm: FunctionalSignature and
            // FunctionalSignature64 use OrderInvariant, and SystemSignature uses OrderVariant.
            this.m_TypeGroup2OrderAlgorithmMappings = new Dictionary<FSignatureTypeGroup, FSignatureOrderAlgorithm>()
            {
                { FSignatureTypeGroup.FunctionalSignature   , FSignatureOrderAlgorithm.OrderInvariant },
                { FSignatureTypeGroup.FunctionalSignature64 , FSignatureOrderAlgorithm.OrderInvariant },
                { FSignatureTypeGroup.SystemSignature       , FSignatureOrderAlgorithm.OrderVariant },
            };
        }

        #endregion
    }
}
