/*
 * Entry point for fast commissioning checks on one CPU. It builds a CPU headline entry, gets a
 * location-specific context, runner and task set from the factory, runs them and returns their
 * findings under that headline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.Factory;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck
{
    internal class FastCommissioningCheckService : IFastCommissioningCheckService
    {
        private readonly IFastCommissioningCheckFactory m_FastCommissioningCheckFactory;
        private readonly IFailsafeDevSetting m_FailsafeDevSetting;

        public FastCommissioningCheckService(IFastCommissioningCheckFactory fastCommissioningCheckFactory,
            IFailsafeDevSetting failsafeDevSetting)
        {
            m_FastCommissioningCheckFactory = fastCommissioningCheckFactory;
            m_FailsafeDevSetting = failsafeDevSetting ?? throw new ArgumentNullException(nameof(failsafeDevSetting)); ;
        }
        
        public IEnumerable<IFeedbackEntry> RunChecks(IFCpu cpu, FastCommissioningCheckLocation checkLocation, ITreeEnumeration plainTreeEnumeration = null)
        {
            IList<IFeedbackEntry> resultList = new List<IFeedbackEntry>();
            // With this developer setting on, the checks are skipped and an empty list comes back,
            // the same as a run with no findings.
            if (m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.s_SkipEnforcedConsistencyByChecksumCheck))
            {
                return resultList;
            }
            
            // Created before the run and passed into the context as its feedback root, so the
            // tasks see the same headline object that is returned.
            IFeedbackEntry cpuEntryRoot = FeedbackEntryFactory.CreateCpuSection(FeedbackType.Headline, cpu);
            var context = m_FastCommissioningCheckFactory.CreateContext(cpu, checkLocation, cpuEntryRoot, plainTreeEnumeration);
            IFastCommissioningCheckRunner runner = m_FastCommissioningCheckFactory.GetFastCommissioningCheckRunner();
            resultList.AddRange(runner.RunTasks(m_FastCommissioningCheckFactory.GetCheckTasks(checkLocation), context));
            
            // The headline is prepended only when some task reported something. For example, two
            // task entries give three results with the headline first, and zero entries give an
            // empty list.
            if (resultList.Any())
            {
                resultList.Insert(0, cpuEntryRoot);
            }

            return resultList;
        }
    }
}
