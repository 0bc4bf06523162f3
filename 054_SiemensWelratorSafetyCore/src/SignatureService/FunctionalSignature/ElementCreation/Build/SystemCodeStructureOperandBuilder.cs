/*
 * Computes the description of one operand and caches it. The description holds a list of numeric
 * identifier parts, one per identificator setup, a name built from a constant value and/or a
 * member name, and optionally a dot-separated debug string. The first call to
 * CalculateCodeOperandDescription runs Calculate; later calls return the stored result. The
 * collected parts go to the functional element factory, and its result is wrapped in build data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Parsing;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Build
{
    class SystemCodeStructureOperandBuilder : ISystemCodeStructureOperandBuilder
    {
        private readonly IFunctionalElementFactory m_FunctionalElementFactory;
        private readonly ISystemCodeElementCalculationFactory m_SystemCodeElementCalculationFactory;
        private readonly ISystemCodeOperandCalculationInfo m_CalculationInfo;
        private readonly bool m_NeedsDebugInfo;
        private readonly ISystemCodeMemberNameConvert m_SystemCodeMemberNameConvert;

        private IList<uint> m_OperandInstanceIdentificators;
        private string m_OperandName;
        /// <summary>
        /// Filled only when m_NeedsDebugInfo is set; otherwise it stays empty and an empty string
        /// is passed on.
        /// </summary>
        private System.Text.StringBuilder m_OperandDebugInfo;
    private bool m_Calculated;
    private OperandDescriptonBuildData m_CalculatedCodeStructureOperandDescription;

        public SystemCodeStructureOperandBuilder(IFunctionalElementFactory functionalElementFactory, ISystemCodeElementCalculationFactory systemCodeElementCalculationFactory, ISystemCodeOperandCalculationInfo calculationInfo, bool needsDebugInfo, ISystemCodeMemberNameConvert systemCodeMemberNameConvert)
        {
            if (functionalElementFactory == null)
            {
                throw new ArgumentNullException("functionalElementFactory");
            }
            if (systemCodeElementCalculationFactory == null)
            {
                throw new ArgumentNullException("systemCodeElementCalculationFactory");
            }
            if (calculationInfo == null)
            {
                throw new ArgumentNullException("calculationInfo");
            }
            m_FunctionalElementFactory = functionalElementFactory;
            m_SystemCodeElementCalculationFactory = systemCodeElementCalculationFactory;
            m_CalculationInfo = calculationInfo;
            m_NeedsDebugInfo = needsDebugInfo;
            // Not null-checked here; it is only used when the calculation info reports a member.
            m_SystemCodeMemberNameConvert = systemCodeMemberNameConvert;
        }

        public OperandDescriptonBuildData CalculateCodeOperandDescription()
    {
      // The flag guards against recomputing, so repeated calls from the operation builder return
      // the same object.
      if (!m_Calculated)
      {
        m_Calculated = true;
        Calculate();
      }
      return m_CalculatedCodeStructureOperandDescription;
    }

        private void Calculate()
        {
            // Starts from an empty name, which stays empty when the operand has neither a constant
            // nor a member.
            m_OperandName = string.Empty;
            m_OperandInstanceIdentificators = new List<uint>();
            m_OperandDebugInfo = new System.Text.StringBuilder();

            // The order of the setups is kept in the identifier list, and their debug names are
            // appended in that same order.
            foreach (IIdentificatorCalculationSetup identificatorCalculationSetup in m_CalculationInfo.IdentificatorCalculationSetups)
            {
                HandleInstanceIdentificator(identificatorCalculationSetup);
            }
            // Runs after the identificators, so the name always comes last in the debug string.
            HandleMemberNameOrConstant();

            var operandDescriptionData = m_FunctionalElementFactory.GetOperandDescriptionData(m_OperandInstanceIdentificators, m_OperandName, m_OperandDebugInfo.ToString());
            m_CalculatedCodeStructureOperandDescription = OperandDescriptonBuildData.CreateNew(operandDescriptionData);
        }

        private void HandleMemberNameOrConstant()
        {
            bool constOrMemberNameCalculated = false;
            string constFromOperand;

            if (m_CalculationInfo.TryGetConstantValue(out constFromOperand))
            {
                constOrMemberNameCalculated = true;
                m_OperandName = constFromOperand;
            }

            if (m_CalculationInfo.HasMember)
            {
                string memberWithRelevantParents = m_SystemCodeMemberNameConvert.GetMemberNameWithRelevantParents(m_CalculationInfo.Member);
                // Example: member name M and constant C give "M_C"; only C gives "C"; only M gives
                // "M".
                m_OperandName = constOrMemberNameCalculated ? memberWithRelevantParents + "_" + m_OperandName : memberWithRelevantParents;
                constOrMemberNameCalculated = true;
            }

            // The debug string gets a name part only when a constant or member produced one.
            if (constOrMemberNameCalculated)
            {
                HandleDebugInfoForDataMemberName();
            }
        }

        private void HandleInstanceIdentificator(IIdentificatorCalculationSetup identificatorCalculationSetup)
        {
            IOperandIdentificatorPartCalculator operandIdentificatorPartCalculator = m_SystemCodeElementCalculationFactory.CreateCalculator(identificatorCalculationSetup);
            m_OperandInstanceIdentificators.Add(operandIdentificatorPartCalculator.OperandPartSignature);
            HandleDebugInfoForInstanceIdentificator(operandIdentificatorPartCalculator);
        }

        private void HandleDebugInfoForInstanceIdentificator(IOperandIdentificatorPartCalculator operandIdentificatorPartCalculator)
        {
            // The delegate means the debug name is only read when debug info is enabled.
            AppendDebugInfo(() => operandIdentificatorPartCalculator.RelatedDebugName);
        }

        private void HandleDebugInfoForDataMemberName()
        {
            AppendDebugInfo(() => m_OperandName);
        }

        /// <summary>
        /// Joins the parts with dots. For example, parts P1 and P2 followed by name N give
        /// "P1.P2.N". No leading dot is written, because the separator is added only when text
        /// already exists.
        /// </summary>
        private void AppendDebugInfo(Func<string> debugStringDelegate)
        {
            if (m_NeedsDebugInfo)
            {
                if (m_OperandDebugInfo.Length > 0)
                {
                    m_OperandDebugInfo.Append(".");
                }

                m_OperandDebugInfo.Append(debugStringDelegate.Invoke());
            }
        }
    }
}
