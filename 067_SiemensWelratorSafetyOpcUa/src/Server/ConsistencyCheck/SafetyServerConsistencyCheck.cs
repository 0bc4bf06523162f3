/*
 * Runs consistency checks for the safety OPC UA providers of an F-CPU and turns their outcomes
 * into feedback results. An injected factory builds two groups of checks: frame checks created
 * from the CPU alone, and single-provider checks created per provider with the shared mapping data
 * member cache. CheckConsistency finds the provider whose node id matches a UA object. It adds the
 * frame checks only for restored instances, then merges every single-provider outcome of Warning
 * or worse. The other public methods run these groups for the pre-check, validity, core and
 * transient paths, and each reduces the outcomes in its own way.
 */
using OpcUa.Itf.Interfaces.Logger;
using OpcUa.Itf.Interfaces.Model.Server;
using OpcUa.Itf.Interfaces.ProductExtension;
using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;
using OpcUa.Itf.Interfaces.ProductExtension.Server.ConsistencyCheckExtension;
using OpcUa.Itf.Interfaces.Services;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Extensions;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using Siemens.Welrator.Safety.OpcUa.Server;
using Siemens.Welrator.Safety.OpcUa.Server.Feedback;
using Siemens.Welrator.Safety.OpcUa.Server.SafetySpecificMapping;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{
    internal class SafetyServerConsistencyCheck
        : ISafetyServerConsistencyCheck, IOpcUaServerConsistencyCheckExtension
    {
        private readonly IFCpu m_FCpu;
        private readonly IOpcUaFeedbackService m_OpcUaFeedbackService;
        private readonly IMappingDataMemberCache m_MappingDataMemberCache;
        private readonly IServerCheckFactory m_CheckFactory;

        public SafetyServerConsistencyCheck(IFCpu fCpu,
            IServerCheckFactory checkFactory,
            IOpcUaFeedbackService opcUaFeedbackService,
            IMappingDataMemberCache mappingDataMemberCache)
        {
            m_FCpu = fCpu ?? throw new ArgumentNullException(nameof(fCpu));
            m_CheckFactory = checkFactory ?? throw new ArgumentNullException(nameof(checkFactory));
            m_OpcUaFeedbackService = opcUaFeedbackService ?? throw new ArgumentNullException(nameof(opcUaFeedbackService));
            m_MappingDataMemberCache = mappingDataMemberCache ?? throw new ArgumentNullException(nameof(mappingDataMemberCache));
        }

        public IEnumerable<string> NodeFilter => 
            new[] { string.Format("ns={0};i={1}", "http://opcfoundation.org/UA/Safety", 1003u) };

        public IEnumerable<Guid> MappingExtensionIds
        {
            get
            {
                yield return SafetyMappingSerializer.s_SerializationExtensionId;
            }
        }

        public OpcUaNodeConsistencyCheckResult CheckConsistency(UaObject uaObject,
            OpcUaModelState modelState)
        {
            if (uaObject == null)
            {
                throw new ArgumentNullException(nameof(uaObject));
            }

            var result = OpcUaNodeConsistencyCheckResult.OkResult();
            // The first provider whose UaNodeId equals the object's NodeId is used. An object with
            // no matching provider gets the OK result back and no check runs.
            var provider = m_FCpu.FOpcUaProviders().FirstOrDefault(t => t.UaNodeId.Equals(uaObject.NodeId));
            if (provider == null)
            {
                return result;
            }

            if (modelState == OpcUaModelState.InstanceRestored)
            {
                // The valid-provider output is discarded here; only the combined state and
                // feedback metas feed into the node result.
                var checkResult = RunFrameCheck(new[] { provider }, out _);
                var frameResult = CreateResult(checkResult.State, checkResult.FeedbackMetas);
                result = frameResult.Combine(result);
            }

            // ToList makes every check run once before any combining. Outcomes below Warning are
            // dropped, so OK checks add neither state nor messages.
            m_CheckFactory.CreateSingleProviderChecks(m_FCpu, provider, m_MappingDataMemberCache)
                .Select(x => (x, x.Run()))
                .Where(x => x.Item2.State >= OpcUaCheckState.Warning)
                .ToList()
                .ForEach(x =>
                {
                    result = result.Combine(CreateResult(x.Item2.State, x.Item2.FeedbackMetas));
                });

            return result;
        }

        private OpcUaNodeConsistencyCheckResult CreateResult(OpcUaCheckState checkState,
            IEnumerable<OpcUaFeedbackMeta> feedbackMetas)
        {
            // Each meta becomes message text from its MessageId and Parameters, and the metas
            // themselves are passed along with those texts.
            return OpcUaNodeConsistencyCheckResult.From(checkState,
                feedbackMetas
                    .Select(m => OpcFeedback.GetMessage(m.MessageId, m.Parameters.ToArray())),
                feedbackMetas);
        }

        public bool RunPreCheck(IMessagePathFactory messagePathFactory, IFCpu fCpu)
        {
            var providers = fCpu.FOpcUaProviders().ToList();

            // Only the frame checks run in the pre-check, and their feedback is logged under the
            // id of the CPU held by this instance.
            var result = RunFrameCheck(providers, out _);

            m_OpcUaFeedbackService.LogOverallFeedback(messagePathFactory, m_FCpu.Id.ToString(), result.FeedbackMetas);

            // The pre-check passes while the combined state stays below Error, so warnings alone
            // do not block it.
            return result.State < OpcUaCheckState.Error;
        }

        public OpcUaFeedbackResult RunFrameCheck(IEnumerable<IProviderData> providerDatas,
            out IEnumerable<IProviderData> validProviderDatas)
        {
            // Starts from OK with no feedback, and each check's result is added into this object
            // in turn.
            var result = OpcUaFeedbackResult.From(OpcUaCheckState.Ok, Array.Empty<OpcUaFeedbackMeta>());
            var frameChecks = m_CheckFactory.CreateFrameChecks(m_FCpu);
            foreach (var check in frameChecks)
            {
                var checkResult = check.Run();
                result.Add(checkResult);
            }

            // The result is all or nothing because the frame checks are built from the CPU alone.
            // At Warning or better, every given provider is copied into a list and reported valid;
            // at any worse state, none is.
            validProviderDatas = result.State <= OpcUaCheckState.Warning ? providerDatas.ToList() : Enumerable.Empty<IProviderData>();
            return result;
        }

        public bool RunSingleProviderCheck(IFCpu fCpu, IProviderData providerData)
        {
            var checks = m_CheckFactory.CreateSingleProviderChecks(fCpu, providerData, m_MappingDataMemberCache);

            // Stops at the first check whose state is above Warning, so later checks in the
            // sequence never run.
            foreach (var check in checks)
            {
                var result = check.Run();
                if (result.State > OpcUaCheckState.Warning)
                {
                    return false;
                }
            }

            return true;
        }

        public OpcUaFeedbackResult RunSingleCoreChecks(IFCpu fCpu, IFOpcUaProvider provider)
        {
            // Only checks whose failure state is Error are kept. The first one that returns Error
            // or worse is returned as it is, otherwise OK.
            var checks = m_CheckFactory.CreateSingleProviderChecks(fCpu, provider, m_MappingDataMemberCache)
                .Where(x => x.FailedCheckState == OpcUaCheckState.Error)
                .ToList();

            foreach (var check in checks)
            {
                var result = check.Run();
                if (result.State >= OpcUaCheckState.Error) // errors only for Core-lp!
                {
                    return result;
                }
            }
            return OpcUaFeedbackResult.Ok;
        }

        public OpcUaFeedbackResult RunTransientSingleChecks(IFCpu fCpu, IProviderData providerData)
        {
            var result = OpcUaFeedbackResult.Ok;

            // Transient single-provider checks come first, then the import-only checks. All of
            // them run without an early exit, and their results are accumulated.
            var transientChecks = m_CheckFactory.CreateSingleProviderChecks(fCpu, providerData, m_MappingDataMemberCache)
                .Where(c => c.IsTransient)
                .Concat(m_CheckFactory.CreateImportOnlyChecks(fCpu, providerData, m_MappingDataMemberCache))
                .ToList();

            foreach (var check in transientChecks)
            {
                var checkResult = check.Run();
                result.Add(checkResult);
            }

            return result;
        }
    }
}
