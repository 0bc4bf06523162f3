/*
 * Builds block-signature correction parameters for one fixed interface section and index. The data
 * type, section and index given at construction are kept unchanged. Each parameter built receives
 * them together with the related parameters and the name supplied in that build call.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    class CodedBSigCorrParamNoSpecReplacementTemplate : 
        ParameterTemplateBase<ICodedBSignatureCorrectionParameter>
    {
        /// <summary>
        /// Kept for the template's lifetime and handed to every parameter this template builds.
        /// </summary>
        private readonly DataType m_DataType;
        private readonly InterfaceSection m_RelatedSection;
        private readonly int m_RelatedSectionIndex;

        public CodedBSigCorrParamNoSpecReplacementTemplate(IParameterConventions parameterConventions,
                                                           string macroInterfaceDatamemberName,
                                                           DataType dataType,
                                                           InterfaceSection relatedSection,
                                                           int relatedSectionIndex)
            : base(parameterConventions, macroInterfaceDatamemberName)
        {
            m_DataType = dataType;
            m_RelatedSection = relatedSection;
            m_RelatedSectionIndex = relatedSectionIndex;
        }

        /// <summary>
        /// Unlike the block-signature templates, this passes the stored data type as it is, with no
        /// convention lookup against parameterInfo; a null parameterInfo throws before anything is
        /// built.
        /// </summary>
        protected override ICodedBSignatureCorrectionParameter DoBuild(IParameterInfo parameterInfo, string realName)
        {
            if (parameterInfo == null)
            {
                throw new ArgumentNullException("parameterInfo");
            }
            return new CodedBSigCorrParamNoSpecReplacement(realName,
                                                            parameterInfo.RelatedParameters,
                                                            m_DataType,
                                                            m_RelatedSection,
                                                            m_RelatedSectionIndex);
        }
    }
}
