using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FModuleProperties;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck
{
    /// <summary>
    /// Class for ensuring offline consistency in a classic F-PLC when the F-CPU is not connected.
    /// </summary>
    internal class OfflineClassicCheck : OfflineCheck
    {
        public OfflineClassicCheck(ICpuBase cpu, IFailsafeSignatureService signatureService) : base(cpu, signatureService)
        {

        }

        protected override void AdditionalChecks()
        {
            //No additional checks for classic F-PLC:
            //UDT checks are not necessary, because changing a UDT in a classic F-PLC results in a modified F-Program signature,
            // that is also used for a consistency check between offline F-Program and F-RT.
        }

        protected override void CheckSignature(bool useCachingIfPossible = true)
        {
            // A changed hardware configuration or a missing compiled signature marks the data as
            // not downloaded, but the check continues. A signature mismatch below can still
            // replace this state with OfflineInconsistent. When the signatures agree, the state
            // stays as set here.
            if (IsHwcnChanged || OverallSignature == 0)
            {
                ConsistencyStateInternal = FailsafeConsistencyState.OfflineDataNotDownloaded;
            }

            // This is computed even when the state is already set above, so SignatureOverAllBlocks
            // always holds the current value after this check.
            SignatureOverAllBlocks = m_FailsafeSignatureService.CalculateOverallSignature(FCpu, useCachingIfPossible);

            //use the already calculated signatures:
            //this is necessary, because there seems to be an issue in Tia when activating FTP by FB "DblSuper"
            // => calculating the overall block signature before adding FTP blocks results in overall signature X
            // => after adding FTP blocks Tia calculates the overall signature Y for some reason, although no GENR_ATTRIBUTES are involved
            uint signatureOfSystemInfoDb = SignatureOfSystemInfoDb;
            // The calculated signature must match both the stored program signature and the system
            // info DB signature. Without a system info DB that value is 0, so any non-zero
            // calculated signature counts as a mismatch.
            if (SignatureOverAllBlocks != OverallSignature || SignatureOverAllBlocks != signatureOfSystemInfoDb)
            {
                // A zero stored signature means the program was never compiled, which is reported
                // as not downloaded rather than inconsistent.
                if (OverallSignature != 0)
                {
                    ConsistencyStateInternal = FailsafeConsistencyState.OfflineInconsistent;
                }
                else
                {
                    ConsistencyStateInternal = FailsafeConsistencyState.OfflineDataNotDownloaded;
                }
            }
        }

        /// <summary>
        /// Returns 0 when the program has no system info DB.
        /// </summary>
        private uint SignatureOfSystemInfoDb
        {
            get
            {
                uint signatureOfSystemInfoDb = 0;
                if (FCpu.FailsafeProgram.ControlBlocks.HasSystemInfoDb)
                {
                    signatureOfSystemInfoDb = FCpu.FailsafeProgram.ControlBlocks.FSystemInfoDb.OverallSignature;
                }

                return signatureOfSystemInfoDb;
            }
        }

        private uint OverallSignature
        {
            get
            {
                // An uncompiled program reports 0, which CheckSignature treats as data not
                // downloaded.
                if (!FCpu.FailsafeProgram.Compiled)
                {
                    return 0;
                }

                return FCpu.FailsafeProgram.OverallSignature;
            }
        }

        /// <summary>
        /// Detects configuration changes for HSA 4. generation in TIA V17 onwards.
        /// </summary>
        private bool IsHwcnChanged
        {
            get
            {
                // Stops at the first module that signals a change. With no F-modules, the result
                // is false.
                foreach (IFModule fModule in FCpu.FModules)
                {
                    //modules without instance DB are not used by the F-Program:
                    //this would also be detected by signature mismatch
                    if (!fModule.HasIdb)
                    {
                        return true;
                    }

                    //apply additional check for modules which are used by the F-Program:
                    if (fModule.Idb.UsedInFProgram)
                    {
                        // The calculated values are compared only when the module has a module
                        // signature. Used modules without one pass this check.
                        if (!fModule.SignatureLogic.CalculateSignatures(out string valueString, out string valueStringCoded))
                        {
                            //cannot determine signatures from HWCN
                            return true;
                        }

                        if (fModule.HasModuleSignature)
                        {
                            //check if module signature in IDB matches that in HWCN
                            if (fModule.ModuleSignature.ValueStringCoded != valueStringCoded ||
                                fModule.ModuleSignature.ValueString != valueString)
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
        }
   }
}
