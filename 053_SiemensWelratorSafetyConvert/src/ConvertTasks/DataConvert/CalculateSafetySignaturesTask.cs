/*
 * Computes the safety signatures of a plus-type F-CPU with an injected handler and stores the
 * result, keyed by CPU, in a dictionary that the caller owns and other tasks read. Run first
 * stores a zeroed placeholder marked unsuccessful. Only if the failsafe program has a valid
 * overall signature does it then run the optional pre sub-task, the calculation and the optional
 * post sub-task, in that order. Each sub-task is given this task's context and source version
 * before it runs. A failed calculation logs a warning and rethrows, so the post sub-task is
 * skipped.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using FOM = Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert
{
    internal class CalculateSafetySignaturesTask : BaseConvertTask<MainConvertContext>
    {
        private readonly ISafetySignaturesHandler m_SafetySignaturesHandler;
        /// <summary>
        /// Written in place, so after Run the entry for the context CPU is either the placeholder
        /// or the handler's result.
        /// </summary>
        private readonly IDictionary<FOM.IFCpu, IFunctionalSignaturesBlockData<uint>> m_CalculatedSignaturesStorage;
        private readonly bool m_HasPreSubTask;
        private readonly bool m_HasPostSubTask;
        private readonly IConvertTask m_PreSubTask;
        private readonly IConvertTask m_PostSubTask;

        public CalculateSafetySignaturesTask(ISafetySignaturesHandler safetySignaturesHandler,
                                             IDictionary<FOM.IFCpu, IFunctionalSignaturesBlockData<uint>> calculatedSignaturesStorage,
            IConvertTask preSubTask = null, IConvertTask postSubTask = null)
        {
            if (safetySignaturesHandler == null) throw new ArgumentNullException("safetySignaturesHandler");
            if (calculatedSignaturesStorage == null) throw new ArgumentNullException("calculatedSignaturesStorage");

            m_SafetySignaturesHandler = safetySignaturesHandler;
            m_CalculatedSignaturesStorage = calculatedSignaturesStorage;

            m_HasPreSubTask = (preSubTask != null);
            m_PreSubTask = preSubTask;
            m_HasPostSubTask = (postSubTask != null);
            m_PostSubTask = postSubTask;
        }

        public override void Run()
        {
            if (Context.IsFCpu && Context.FCpu.TypeInformation.IsPlus)
            {
                // The placeholder makes sure an entry exists even when the overall signature is
                // invalid or the calculation throws, and it gives the catch block below an entry
                // to mark as failed.
                m_CalculatedSignaturesStorage[Context.FCpu] = new SignatureCalculationV13.FunctionalSignaturesBlockData<uint>(0, 0, new Dictionary<FOM.IFBlock, uint>());
                m_CalculatedSignaturesStorage[Context.FCpu].CalculatingSignaturesSuccessful = false;

                if (Context.FCpu.FailsafeProgram.HasValidOverallSignature)
                {
                    if (m_HasPreSubTask)
                    {
                        m_PreSubTask.SetDependencies(Context, FromVersion);
                        m_PreSubTask.Run();
                    }

                    CalculateFunctionalSignature(Context.FCpu);

                    if (m_HasPostSubTask)
                    {
                        m_PostSubTask.SetDependencies(Context, FromVersion);
                        m_PostSubTask.Run();
                    }
                }
            }
        }

        private void CalculateFunctionalSignature(FOM.IFCpu fCpu)
        {
            try
            {
                // The handler's result replaces the placeholder; if CalculateSignatures throws,
                // the placeholder stays in the dictionary.
                m_CalculatedSignaturesStorage[fCpu] = m_SafetySignaturesHandler.CalculateSignatures(fCpu);
                m_CalculatedSignaturesStorage[fCpu].CalculatingSignaturesSuccessful = true;
            }
            catch
            {
                m_CalculatedSignaturesStorage[fCpu].CalculatingSignaturesSuccessful = false;

                Context.Log.LogMessage(MessageSeverity.Warning, "Err_CalculateOverallSignature", fCpu.Name);
                throw;

            }
        }
    }
}
