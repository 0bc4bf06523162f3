using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.SemanticCheck;
using Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.OpcUa.Client;
using Siemens.Welrator.Safety.OpcUa.Server;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.CommonServices.Extension;
using Siemens.Welrator.Safety.Common;

namespace Siemens.Welrator.Safety.OpcUa.Base.Compile
{
    /// <summary>
    /// Reports an error when the CPU has OPC UA safety providers or consumers while consistent
    /// upload is switched on.
    /// </summary>
    class IsStationUploadEnabledCheck : ISemanticRule
    {
        private List<IFeedbackEntry> m_Result;
        private ISemanticContext m_Context;


        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            m_Context = context;
            m_Result = new List<IFeedbackEntry>();
            // Checked before any use because every later step reads from the CPU.
            if (m_Context.CurrentCpu == null)
            {
                throw new ArgumentException("context.CurrentCpu must not be null!");
            }
            var provider = m_Context.CurrentCpu.FOpcUaProviders().ToList().FirstOrDefault<IFOpcUaProvider>();
            var consumer = m_Context.CurrentCpu.FOpcUaConsumers().ToList().FirstOrDefault<IFOpcUaConsumer>();
            var isConsistentUploadEnabled = m_Context.CurrentCpu.FProgramSettings.ConsistentUploadEnabled;
            // Only the first provider and first consumer are reported, so at most two entries
            // result regardless of how many exist.
            if (provider != null & isConsistentUploadEnabled)
            {
                SetFeedbackContext(provider);
            }
            if (consumer != null & isConsistentUploadEnabled)
            {
                SetFeedbackContext(consumer);
            }
            return m_Result;
        }

        private void SetFeedbackContext(IFObject opcObj)
        {
            var entry = FeedbackEntryFactory.CreateFeedbackEntry(
                    m_Context.Section,
                    Siemens.Automation.CommonServices.MessageClass.Error,
                    FeedbackMessage.OPCEXT_COMPILE_STATION_UPLOADENABLED___4,
                    opcObj,
                    opcObj.Name);

            m_Result.Add(entry);
        }
    }
}
