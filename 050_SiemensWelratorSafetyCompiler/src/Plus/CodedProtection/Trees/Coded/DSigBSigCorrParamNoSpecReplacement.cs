/*
 * Correction parameter that selects, among the related data-signature parameters, those whose
 * data-signature type equals the type given at construction.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    class DSigBSigCorrParamNoSpecReplacement : 
        BSigCorrParamNoSpecReplacementBase<IDSignatureParameter>,
        IDSignatureBSignatureCorrectionParameter
    {
        private readonly DSignatureType m_DSignatureType;

        public DSigBSigCorrParamNoSpecReplacement(string name,
                                                            IEnumerable<IInstructionParameter> relatedInterfaceParameters,
                                                            DataType dataType,
                                                            DSignatureType dSignatureType)
            : base(name, relatedInterfaceParameters, dataType)
        {
            m_DSignatureType = dSignatureType;
        }

        /// <summary>
        /// Matching looks only at the signature type, so every related parameter of that type is a
        /// candidate; a null input throws instead of failing the match.
        /// </summary>
        protected override bool ParameterMatch(IDSignatureParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            return parameter.DSignatureType == m_DSignatureType;
        }
    }
}
