/*
 * Computes dnF_CRC_SeedCorr_ModuleA as the seed minus PropagationS1e plus PropagationS2e plus the
 * B-signature of the dnPLCSIM_MODE_C member. The seed is the module CRC when F_CRC_Seed is 0 and 1
 * otherwise. The sum is evaluated in long, because the first operand is long and the uint terms
 * widen to it, so the subtraction does not wrap.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    internal class CrcSeedCorrValueSupplier : ModuleValueSupplierBase
    {
        private readonly IIdentifierMappingFactory m_IdentifierMappingFactory;

        public CrcSeedCorrValueSupplier(IIdentifierMappingFactory identifierMappingFactory)
        {
			if (identifierMappingFactory == null)
			{
				throw new ArgumentNullException("identifierMappingFactory");
			}

			m_IdentifierMappingFactory = identifierMappingFactory;
        }

        public override FailsafeLibraryPlusBlockParamType HandledAlgorithm => FailsafeLibraryPlusBlockParamType.dnF_CRC_SeedCorr_ModuleA;

        protected override long GetValue()
        {
            IFModule fModule = Module;
            long F_CRC_Seed;
            // Any nonzero F_CRC_Seed makes the seed 1.
            if (fModule.ModuleInformationExtension.F_CRC_Seed == 0)
            {
                F_CRC_Seed = fModule.ModuleInformation.ModuleCRC;
            }
            else
            {
                F_CRC_Seed = 1;
            }

#pragma warning disable S3264 // Add a cast on the shifted value to denote its resulting type, or specify destination value 'result' as 'ulong'
            // Worked example: seed 1 with a B-signature of 0 gives 1 - 15525 + 23235 + 0 = 7711.
            return (
                        F_CRC_Seed
                        - PropagationS1e
                        + PropagationS2e
                        + BSignatureOfPlcSimMode
                    );
#pragma warning restore S3264 // Add a cast on the shifted value to denote its resulting type, or specify destination value 'result' as 'ulong'
        }

        /// <summary>
        /// Looks up dnPLCSIM_MODE_C in the compile interface of the block that owns the current
        /// member's multi-instance parent. It then requests that member's B-signature mapping with
        /// the result type and casts the value to uint.
        /// </summary>
        private uint BSignatureOfPlcSimMode
        {
            get
            {
                var dnPLCSIM_MODE_C =
                    MemberSupply.DataMember.MultiInstanceParent.MultiInstanceBlock.CompileInterface.GetCompileInterfaceMember("dnPLCSIM_MODE_C");
                return (uint)m_IdentifierMappingFactory.CreateBSignatureMapping(dnPLCSIM_MODE_C, FailsafeFixedBSignatureType.ResultType).GetOrCreateBSignature().BSignatureValue;
            }
        }

        private uint PropagationS1e => 15525;

        private uint PropagationS2e => 23235;
    }
}
