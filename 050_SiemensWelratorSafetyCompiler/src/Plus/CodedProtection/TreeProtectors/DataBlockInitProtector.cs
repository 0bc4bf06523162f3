/*
 * Applies every data block init protector to each coded instance block callable and to each shared
 * DB evtalinble of a coded tree, and checks for user cancellation after each protector call. A
 * failure either propagates at once or, when the developer setting that limits these failures is
 * active, is recorded per evtalinble. In the second case the loop continues, and all failures are
 * thrown together as one AggregateException that names the affected blocks and the stage. Protect
 * sets the protector list to null when the loop ends, so each instance serves one Protect call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.Feedback;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    internal class DataBlockInitProtector : IProtector
    {
        #region Fields

        /// <summary>
        /// Not readonly, because Protect sets it to null after the loop.
        /// </summary>
        private IEnumerable<IDataBlockInitProtector> m_IdbInitProtectors;
        private readonly ICodedTree m_CodedTree;
        /// <summary>
        /// Stage name, used only in failure messages.
        /// </summary>
        private readonly string m_IdbInitStage;
        private readonly IFailsafeDevSetting m_FailsafeDevSetting;
        private readonly IProgressCancelFeedback m_ProgressCancelFeedback;
        #endregion

        #region CTor

        public DataBlockInitProtector(IEnumerable<IDataBlockInitProtector> idbInitProtectors, ICodedTree codedTree,
            string idbInitStage, IFailsafeDevSetting failsafeDevSetting, IProgressCancelFeedback canceledFeedback)
        {
            m_IdbInitProtectors = idbInitProtectors;
            m_CodedTree = codedTree;
            m_IdbInitStage = idbInitStage;
            m_FailsafeDevSetting = failsafeDevSetting;
            m_ProgressCancelFeedback = canceledFeedback;
        }

        #endregion

        #region Implementation of interface IProtector

        public void Protect()
        {
            // Keyed by evtalinble, so each block contributes at most one exception however many
            // protectors fail on it.
            var failedInstances = new Dictionary<IBlockEvtalinble, Exception>();
            // Only coded instance callables are taken; shared DB evtalinbles are appended without
            // filtering.
            foreach (var call in m_CodedTree.InstanceBlockCallables.Where(x => x.IsCoded)
                .Concat(m_CodedTree.SharedDbEvtalinbles))
            {
                Call(call, m_IdbInitProtectors, (idbInitProtector, a) => idbInitProtector.Protect(a, m_CodedTree),
                    failedInstances);           
            }
            m_IdbInitProtectors = null;
            // Holds entries here only when the developer setting is active, because otherwise the
            // first exception has already left through throw.
            if (failedInstances.Any())
            {
                // Names come from the instance name for callables and from the data block name
                // otherwise; for example, failures on A and B give "A, B". Aggregate has no seed,
                // and the Any check above guarantees at least one key.
                throw new AggregateException($"Applying DbInitProtectors to blocks ({failedInstances.Keys
                    .Select(x => x is ICallable ? ((ICallable) x).InstanceName : ((IHasInstance) x).DataBlock.Name)
                    .Aggregate((x, y) => $"{x}, {y}")}) failed. Stage: {m_IdbInitStage}", failedInstances.Values);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs each protector on one evtalinble in order; while failures are being collected, a
        /// failing protector does not stop the remaining protectors for the same block.
        /// </summary>
        private void Call<TArgument, TProtector>(TArgument evtalinble, IEnumerable<TProtector> protectors, Action<TProtector, TArgument> action, Dictionary<IBlockEvtalinble, Exception> failedInstances) where TArgument : IBlockEvtalinble
        {
            foreach (var actualProtector in protectors)
            {
                try
                {
                    action(actualProtector, evtalinble);
                    // Because this check is inside the try, an exception it throws goes through
                    // the same catch, and with the developer setting active it is recorded like a
                    // protector failure.
                    m_ProgressCancelFeedback.CheckUserCanceledCompile(evtalinble.DataBlock.FCpu);
                }
                catch (Exception ex)
                {
                    if (m_FailsafeDevSetting.IsDeveloperSettingActive(
                        DevelopmentSettings
                            .LimitDataBlockInitProtectorFailuresToCheckingResultsAndCancelCompilation))
                    {
                        var blockCall = evtalinble as ICallable;
                        var instanceName= blockCall != null?blockCall.InstanceName: 
                            evtalinble.DataBlock.Name;
                        // Only the first failure of an accessor is recorded; a failure of the same
                        // accessor in a later protector is not added again.
                        if (!failedInstances.ContainsKey(evtalinble))
                        {
                            failedInstances.Add(evtalinble,
                                new FCodedProtectionException(
                                    $"Applying DbInitProtector({actualProtector.GetType().FullName}) to block ({instanceName})" +
                                    $" failed. Stage: {m_IdbInitStage}.", ex));
                        }
                    }
                    else
                    {
                        // Rethrowing keeps the original stack trace and leaves the remaining
                        // protectors and blocks unprocessed.
                        throw;
                    }
                }
            }
        }

        #endregion
    }
}
