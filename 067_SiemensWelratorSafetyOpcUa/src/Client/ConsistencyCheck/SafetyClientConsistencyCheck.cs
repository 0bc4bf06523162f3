/*
 * Runs consistency checks for one fail-safe CPU, using checks produced by the check factory.
 * RunFrameCheck runs every frame check for the CPU, merges the results, and passes on either all
 * the given items or none of them as valid consumers. RunPreCheck runs the frame check over a
 * CPU's consumers and logs the merged feedback under the CPU ID. RunSingleConsumerCheck runs the
 * per-consumer checks and collects the results of those reporting Warn or worse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck.Checks;
using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;
using OpcUa.Itf.Interfaces.Services;
using OpcUa.Itf.Interfaces.ProductExtension;

namespace Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck
{
    internal class SafetyClientConsistencyCheck : ISafetyClientConsistencyCheck
    {
        private readonly IFCpu m_FCpu;
        private readonly IOpcUaFeedbackService m_OpcUaFeedbackService;
        private readonly IMappingDataMemberCache m_MappingDataMemberCache;
        private readonly IClientCheckFactory m_CheckFactory;

        public SafetyClientConsistencyCheck(IFCpu fCpu, IClientCheckFactory checkFactory, IOpcUaFeedbackService opcUaFeedbackService, IMappingDataMemberCache mappingDataMemberCache)
        {
            m_FCpu = fCpu ?? throw new ArgumentNullException(nameof(fCpu));
            m_CheckFactory = checkFactory ?? throw new ArgumentNullException(nameof(checkFactory));
            m_OpcUaFeedbackService = opcUaFeedbackService ?? throw new ArgumentNullException(nameof(opcUaFeedbackService));
            m_MappingDataMemberCache = mappingDataMemberCache ?? throw new ArgumentNullException(nameof(mappingDataMemberCache));
        }

        public OpcUaFeedbackResult RunFrameCheck(IEnumerable<IBaseData> baseDatas, out IEnumerable<IBaseData> validConsumers)
        {
            OpcUaFeedbackResult result = OpcUaFeedbackResult.From(OpcUaCheckState.Ok);
            // The checks are created from the CPU alone; the items passed in do not affect which
            // checks run.
            foreach (var consistencyCheck in m_CheckFactory.CreateFrameChecks(m_FCpu))
            {
                OpcUaFeedbackResult checkResult = consistencyCheck.Run();
                result.Add(checkResult);
            }
            // All or nothing: if the merged state is Warn or lower, the whole input is copied to a
            // list; otherwise no item is valid.
            validConsumers = result.State <= OpcUaCheckState.Warn ? baseDatas.ToList() : Enumerable.Empty<IBaseData>();
            return result;
        }

        public bool RunPreCheck(IMessagePathFactory compileFeedback, IFCpu fCpu)
        {
            // Consumers come from the fCpu argument, while the checks and the logging use the CPU
            // given to the constructor.
            return RunPreConsistencyCheck(compileFeedback, fCpu.FOpcUaConsumers().ToList());
        }

        private bool RunPreConsistencyCheck(IMessagePathFactory messagePathFactory, IEnumerable<IFOpcUaConsumer> consumers)
        {
            OpcUaFeedbackResult result = RunFrameCheck(consumers, out _);

            m_OpcUaFeedbackService.LogOverallFeedback(messagePathFactory, m_FCpu.Id.ToString(), result.FeedbackMetas);
            // True unless the merged state ranks above Error, so both warnings and errors still
            // return true.
            return result.State <= OpcUaCheckState.Error;
        }

        public bool RunSingleConsumerCheck(IFOpcUaConsumer consumer, out OpcUaFeedbackResult feedback)
        {
            feedback = OpcUaFeedbackResult.From(OpcUaCheckState.Ok);

            var results = m_CheckFactory.CreateSingleConsumerChecks(consumer, m_MappingDataMemberCache).Select(x => (Check: x, Result: x.Run()));
            // Only results of Warn or worse are added to the feedback.
            foreach (var result in results.Where(x => x.Result.State >= OpcUaCheckState.Warn).ToList())
            {
                feedback.Add(result.Result);
            }

            // Passes when no check is worse than Warn, so warnings show up in the feedback without
            // failing the consumer.
            return results.All(result => result.Result.State <= OpcUaCheckState.Warn);
        }
    }
}
