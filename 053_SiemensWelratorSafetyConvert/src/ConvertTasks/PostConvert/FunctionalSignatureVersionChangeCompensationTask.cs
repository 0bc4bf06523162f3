/*
 * Compensates the functional block signatures of a failsafe CPU after a signature version change,
 * using the failsafe signature service cast to its plain interface. The constructor takes the
 * service and a fixed description of the compensation. The description holds the old and new
 * version, the signature types to compensate, whether the recomputed old signature must match the
 * stored one, and whether the overall signature is reset afterwards. Run compensates only a plus
 * F-CPU with a valid overall signature that is outside library persistence. Any other F-CPU has
 * the old version stored into its Khp blocks instead, and a standard CPU is left alone.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Convert.Shared.Tasks;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.PostConvert
{
    /// <summary>
    /// This class compensates a block signature change (accessing the failsafe signature service) when converting a project
    /// </summary>
    internal class FunctionalSignatureVersionChangeCompensationTask : BaseConvertTask<MainConvertContext>
    {
        /// <summary>
        /// Read-only set of parameters for one compensation; the signature type sequence is kept as
        /// the reference passed in.
        /// </summary>
        public class SignatureChangeCompensationDescription
        {
            public SignatureChangeCompensationDescription(FunctionalSignatureVersion oldFunctionalSignatureVersion,
                                                          FunctionalSignatureVersion newFunctionalSignatureVersion,
                                                          IEnumerable<FunctionalSignatureType> functionalSignatureTypesToCompensate,
                                                          bool verifyMatchOfNewlyCalculatedOldSignatureWithBlockStoredOne,
                                                          bool resetOverallSignatureAfterCompensation = true)
            {
                OldFunctionalSignatureVersion = oldFunctionalSignatureVersion;
                NewFunctionalSignatureVersion = newFunctionalSignatureVersion;
                FunctionalSignatureTypesToCompensate = functionalSignatureTypesToCompensate;
                ResetOverallSignatureAfterCompensation = resetOverallSignatureAfterCompensation;
                VerifyMatchOfNewlyCalculatedOldSignatureWithBlockStoredOne = verifyMatchOfNewlyCalculatedOldSignatureWithBlockStoredOne;
            }

            public FunctionalSignatureVersion OldFunctionalSignatureVersion { get; }
            public FunctionalSignatureVersion NewFunctionalSignatureVersion { get; }
            public IEnumerable<FunctionalSignatureType> FunctionalSignatureTypesToCompensate { get; }
            public bool VerifyMatchOfNewlyCalculatedOldSignatureWithBlockStoredOne { get; }
            public bool ResetOverallSignatureAfterCompensation { get; }
        }

        public FunctionalSignatureVersionChangeCompensationTask(IFailsafeSignatureService failsafeSignatureService,
                                                                SignatureChangeCompensationDescription signatureChangeCompensationDescription)
        {
            // Both dependencies are required, so a null one fails construction rather than Run.
            m_FailsafeSignatureService            = failsafeSignatureService ?? throw new System.ArgumentNullException(nameof(failsafeSignatureService));
            m_SignatureChangeCompensationDescription
                                                  = signatureChangeCompensationDescription ??
                                                    throw new System.ArgumentNullException(nameof(signatureChangeCompensationDescription));
        }

        public override void Run()
        {
            // CpuNeedsCompensation tests IsFCpu first, so FCpu and its library persistence flag
            // are read only for a failsafe CPU. For example, a plus F-CPU with a valid overall
            // signature is compensated here, unless it is in library persistence, in which case it
            // falls to the branch below. The cast throws InvalidCastException if the service does
            // not also implement the plain interface.
            if (CpuNeedsCompensation() && !Context.FCpu.IsInLibraryPersistence)
            {
                ((IPlainFunctionalSignatureService)m_FailsafeSignatureService).CompensateBlockSignatures(Context.FCpu,
                                                                     m_SignatureChangeCompensationDescription.OldFunctionalSignatureVersion,
                                                                     m_SignatureChangeCompensationDescription.NewFunctionalSignatureVersion,
                                                                     m_SignatureChangeCompensationDescription.FunctionalSignatureTypesToCompensate,
                                                                     m_SignatureChangeCompensationDescription.VerifyMatchOfNewlyCalculatedOldSignatureWithBlockStoredOne);
                if (m_SignatureChangeCompensationDescription.ResetOverallSignatureAfterCompensation)
                {
                    // Zero replaces the overall signature once the compensation above has changed
                    // the block signatures.
                    Context.FCpu.FailsafeProgram.OverallSignature = 0;
                }
            }
            else if (Context.IsFCpu)
            {
                // Every other failsafe CPU case reaches this call, which receives Context.FCpu;
                // a non-failsafe CPU is skipped because that property throws for it.
                ((IPlainFunctionalSignatureService)m_FailsafeSignatureService).StoreCompensationInformationToKhpBlocks(Context.FCpu, m_SignatureChangeCompensationDescription.OldFunctionalSignatureVersion);
            }
        }

        private bool CpuNeedsCompensation()
        {
            // All three conditions must hold. The short-circuit order keeps FCpu, which throws for
            // a standard CPU, from being read for one.
            return Context.IsFCpu && Context.FCpu.TypeInformation.IsPlus && Context.FCpu.FailsafeProgram.HasValidOverallSignature;
        }

        private readonly IFailsafeSignatureService              m_FailsafeSignatureService;
        private readonly SignatureChangeCompensationDescription m_SignatureChangeCompensationDescription;
    }
}
