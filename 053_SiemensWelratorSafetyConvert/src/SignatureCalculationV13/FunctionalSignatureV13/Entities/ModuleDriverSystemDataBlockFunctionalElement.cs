using System;

using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    /// <summary>
    /// The instance data block of a module driver (the cover instance of a used I/O module): its
    /// system identity is the interface signature folded with the logical address of the module
    /// that hosts it, as PlainFunctionalSignatureV13.CalculateDriverIdbSignature computes a driver
    /// IDB's signature, so identical driver IDBs on different modules differ.
    /// </summary>
    internal class ModuleDriverSystemDataBlockFunctionalElement : SystemDataBlockFunctionalElement
    {
        private readonly ISupplementCachingFailsafeObjectFactory m_SupplementCachingFailsafeObjectFactory;

        public ModuleDriverSystemDataBlockFunctionalElement(IContainerFunctionalElement parent, IBlockInterfaceSignatureCalculator blockInterfaceSignatureCalculator,
            ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory, IFSignatureFactory fSignatureFactory)
            : base(parent, blockInterfaceSignatureCalculator, fSignatureFactory)
        {
            if (supplementCachingFailsafeObjectFactory == null)
            {
                throw new ArgumentNullException("supplementCachingFailsafeObjectFactory");
            }
            m_SupplementCachingFailsafeObjectFactory = supplementCachingFailsafeObjectFactory;
        }

        protected override IFSignatureValue CalcSystemIdentityValue()
        {
            // The interface value is fed first and the logical address second.
            IFSignatureCrc crc = SignatureFactory.CreateFSignatureCrc(FSignatureTypeGroup.SystemSignature);
            crc.CalcFuncSigCRC_NextValue(base.CalcSystemIdentityValue());
            return crc.CalcFuncSigCRC_NextValue((uint)m_SupplementCachingFailsafeObjectFactory.Create<IDriverCoverInstance>(DataBlock).Module.Module.ModuleInformation.LogicalAdr);
        }
    }
}
