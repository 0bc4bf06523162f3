/*
 * Reports a single error when the current CPU's failsafe program has more runtime groups than the
 * maximum given by the IRuntimegroupValues passed to the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Program
{
    internal class CheckRuntimegroupCount : ISemanticRule
    {
        #region Private Fields

        private IRuntimegroupValues m_RuntimegroupValues;

        #endregion

        public CheckRuntimegroupCount(IRuntimegroupValues runtimegroupValues)
        {
            m_RuntimegroupValues = runtimegroupValues;
        }

        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            var result = new List<IFeedbackEntry>();
            // The comparison is strict, so a count equal to the maximum passes; with a maximum of
            // 4, five groups produce the error.
            if (context.CurrentCpu.FailsafeProgram.Runtimegroups.Count() > m_RuntimegroupValues.MaximumNumberOfRuntimeGroups)
            {
                IFeedbackEntry maximumNumberOfRuntimegroupsError =
                    FeedbackEntryFactory.CreateFeedbackEntry(context.Section,
                        MessageClass.Error,
                        FeedbackMessage.MaximumNumberOfRuntimegroupsError,
                        context.CurrentCpu,
                        FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(context.CurrentCpu));

                result.Add(maximumNumberOfRuntimegroupsError);
            }
            // The list holds either no entry or exactly one.
            return result;
        }
    }
}
