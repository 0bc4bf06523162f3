/*
 * Correction parameter for a block signature that looks among the related parameters for the
 * normal interface parameter at one fixed section and section index. The section and index are set
 * at construction and tested in ParameterMatch. InterfaceParameter returns whatever the inherited
 * GetTypedParameter yields.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    class CodedBSigCorrParamNoSpecReplacement :
        BSigCorrParamNoSpecReplacementBase<IInterfaceParameter>,
        ICodedBSignatureCorrectionParameter
    {
        private readonly InterfaceSection m_RelatedSection;
        private readonly int m_RelatedSectionIndex;

        public CodedBSigCorrParamNoSpecReplacement(string name,
                                                   IEnumerable<IInstructionParameter> relatedInterfaceParameters,
                                                   DataType dataType,
                                                   InterfaceSection relatedSection,
                                                   int relatedSectionIndex)
            : base(name, relatedInterfaceParameters, dataType)
        {
            m_RelatedSection = relatedSection;
            m_RelatedSectionIndex = relatedSectionIndex;
        }

        public IInterfaceParameter InterfaceParameter
        {
            get { return GetTypedParameter(); }
        }

        /// <summary>
        /// A candidate matches only if it is a normal parameter and both its section and its index
        /// equal the stored ones; a null candidate throws instead of counting as no match.
        /// </summary>
        protected override bool ParameterMatch(IInterfaceParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }
            return parameter.InterfaceType == InterfaceType.NormalParameter &&
                   parameter.Section == m_RelatedSection &&
                   parameter.SectionIndex == m_RelatedSectionIndex;
        }
    }
}
