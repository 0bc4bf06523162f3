/*
 * Builds data-signature correction parameters keyed by a fixed data-signature type. The data type
 * and signature type are fixed at construction. Each build combines them with the related
 * parameters from that call's parameterInfo and the name passed in.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    class DSigBSigCorrParamNoSpecReplacementTemplate :
        ParameterTemplateBase<IDSignatureBSignatureCorrectionParameter>
    {
        private readonly DataType m_DataType;
        private readonly DSignatureType m_DSignatureType;

        public DSigBSigCorrParamNoSpecReplacementTemplate(IParameterConventions parameterConventions,
                                                          string macroInterfaceDatamemberName,
                                                          DataType dataType,
                                                          DSignatureType dSignatureType)
            : base(parameterConventions, macroInterfaceDatamemberName)
        {
            m_DataType = dataType;
            m_DSignatureType = dSignatureType;
        }

        /// <summary>
        /// The stored data type is forwarded with no convention lookup; a null parameterInfo throws
        /// ArgumentNullException before any parameter is created.
        /// </summary>
        protected override IDSignatureBSignatureCorrectionParameter DoBuild(IParameterInfo parameterInfo, string realName)
        {
            if (parameterInfo == null)
            {
                throw new ArgumentNullException("parameterInfo");
            }
            return new DSigBSigCorrParamNoSpecReplacement(realName,
                                                                             parameterInfo.RelatedParameters,
                                                                             m_DataType,
                                                                             m_DSignatureType);
        }
    }
}
