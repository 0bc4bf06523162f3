/*
 * Checks, for a plus-type F-CPU, whether the signatures calculated before conversion still match
 * the program's stored overall signature, then writes a log built from both the before and after
 * signature storages. The comparison runs only when the program's overall signature is valid, but
 * the log is always written. On an overall mismatch, both storages' entries for the CPU are marked
 * unsuccessful and reset. Each block whose old signature differs from its current functional
 * signature then gets its own warning.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert
{
    internal class CreateSignatureMappingLog : BaseConvertTask<MainConvertContext>
    {
        private readonly IDictionary<IFCpu, IFunctionalSignaturesBlockData<uint>> m_OldCalculatedSignaturesStorage;
        private readonly IDictionary<IFCpu, IFunctionalSignaturesBlockData<uint>> m_NewCalculatedSignaturesStorage;
        private readonly IFailsafeLogService m_FailsafeLogService;

        public CreateSignatureMappingLog(IDictionary<IFCpu, IFunctionalSignaturesBlockData<uint>> oldCalculatedSignaturesStorage,
                                         IDictionary<IFCpu, IFunctionalSignaturesBlockData<uint>> newCalculatedSignaturesStorage,
                                         IFailsafeLogService failsafeLogService)
        {
            if (oldCalculatedSignaturesStorage == null) throw new ArgumentNullException("oldCalculatedSignaturesStorage");
            if (newCalculatedSignaturesStorage == null) throw new ArgumentNullException("newCalculatedSignaturesStorage");
            if (failsafeLogService == null) throw new ArgumentNullException("failsafeLogService");

            m_OldCalculatedSignaturesStorage = oldCalculatedSignaturesStorage;
            m_NewCalculatedSignaturesStorage = newCalculatedSignaturesStorage;
            m_FailsafeLogService = failsafeLogService;
        }

        public override void Run()
        {
            if (Context.IsFCpu && Context.FCpu.TypeInformation.IsPlus)
            {
                if (Context.FCpu.FailsafeProgram.HasValidOverallSignature)
                {
                    CompareSignaturesBeforeAndAfterConvert(Context.FCpu);
                }

                WriteBlocksSignaturesToLog(Context.FCpu);
            }
        }

        private void CompareSignaturesBeforeAndAfterConvert(IFCpu fCpu)
        {
            if (!m_OldCalculatedSignaturesStorage.ContainsKey(fCpu))
            {
                // Without an old entry there is nothing to compare, so the method warns and stops;
                // Run still writes the log afterwards.
                Context.Log.LogMessage(MessageSeverity.Warning, (MultilingualText)string.Format("No signatures have been calculated for cpu {0}.", fCpu));
                return;
            }

            // For example, an old overall value of 10 against a stored 12 marks both entries
            // failed and compares every block, while equal values change nothing and log nothing.
            if (m_OldCalculatedSignaturesStorage[fCpu].OverallFunctionalSignature != fCpu.FailsafeProgram.OverallSignature)
            {
                m_OldCalculatedSignaturesStorage[fCpu].CalculatingSignaturesSuccessful = false;
                m_OldCalculatedSignaturesStorage[fCpu].ResetFunctionalSignatures();
                // The new storage may not hold this CPU, so it is marked and reset only when the
                // entry is present.
                if (m_NewCalculatedSignaturesStorage.ContainsKey(fCpu))
                {
                    m_NewCalculatedSignaturesStorage[fCpu].CalculatingSignaturesSuccessful = false;
                    m_NewCalculatedSignaturesStorage[fCpu].ResetFunctionalSignatures();
                }

                var structuresWithErrorOnConvert = new List<IFBlock>();
                foreach (var oldBlockSignaturePair in m_OldCalculatedSignaturesStorage[fCpu].BlockSignatures)
                {
                    // Each block's current functional signature comes from its signature
                    // supplement, and every differing block is warned about separately.
                    if (oldBlockSignaturePair.Value != oldBlockSignaturePair.Key.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature.Value)
                    {
                        structuresWithErrorOnConvert.Add(oldBlockSignaturePair.Key);

                        Context.Log.LogMessage(MessageSeverity.Warning, (MultilingualText)("Discrepancy during upgrade for block " + oldBlockSignaturePair.Key.Name + " due to different functional signatures."));
                    }
                }
            }
        }

        private void WriteBlocksSignaturesToLog(IFCpu fCpu)
        {
            // The logger receives both whole storages together with the CPU and writes under the
            // upgrade conversion info category.
            m_FailsafeLogService.CreateConvertLogger(fCpu, m_OldCalculatedSignaturesStorage, m_NewCalculatedSignaturesStorage)
                .Log(Category.TiaUpgradeConversionInfo);
        }
    }
}
