/*
 * Template that builds a CodedBSigCorrParameterNeedsReplacement from parameter info. It binds the
 * new parameter to the one interface parameter the info relates to and to the data type fixed when
 * the template was created.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    /// <summary>
    /// Creates a parameter whose <see cref="IBSignatureCorrectionParameter.NeedsMacroMachineReplacement"/>
    /// returns true.
    /// </summary>
    internal class CodedBSigCorrParamNeedsReplacementTemplate : ParameterTemplateBase<ICodedBSignatureCorrectionParameter>
    {
        /// <summary>
        /// In BSignatureCorrectionParameterFactory this comes from the DataType group of the
        /// matched name, and it is copied into every parameter this template builds.
        /// </summary>
        private readonly DataType m_DataType;

        public CodedBSigCorrParamNeedsReplacementTemplate(IParameterConventions parameterConventions,
                                                          string macroInterfaceDatamemberName, DataType dataType)
            : base(parameterConventions, macroInterfaceDatamemberName)
        {
            m_DataType = dataType;
        }

        protected override ICodedBSignatureCorrectionParameter DoBuild(IParameterInfo parameterInfo, string realName)
        {
            if (parameterInfo == null)
            {
                throw new ArgumentNullException(nameof(parameterInfo));
            }

            // Single throws unless RelatedParameters holds exactly one element, and the cast
            // throws InvalidCastException if that element is not an IInterfaceParameter; realName
            // becomes the new parameter's name.
            return new CodedBSigCorrParameterNeedsReplacement(realName, 
                                        (IInterfaceParameter)parameterInfo.RelatedParameters.Single(), 
                                        m_DataType);
        }
    }
}
