/*
 * Assembles the value suppliers used to fill driver cover data blocks and creates call wiring
 * value supplies for plus CPUs. RegisterServices places the coded protection service and the
 * common compile factory into the container. The supplier list takes the common suppliers from
 * that factory's CommonValuePackagesFactory and then appends the cover-specific suppliers. Some of
 * those need the coded protection identifier mapping or a PDU calculation resolved from the
 * container.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    internal class CoverCallWiringFactory : AbstractFactory, ICoverCallWiringFactory
    {
        public CoverCallWiringFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        /// <summary>
        /// IFailsafeCodedProtection is registered as a fixed object, and ICompileCommonFactory as
        /// an implementation type. IInterfaceCommonFactory is resolved below without being
        /// registered in this method.
        /// </summary>
        protected override void RegisterServices()
        {
            Register<IFailsafeCodedProtection>(Dlcs.CodedProtection);
            Register<ICompileCommonFactory, CompileCommonFactory>();
        }

        /// <summary>
        /// Resolves the factory again on every access rather than caching it in a field.
        /// </summary>
        private ICompileCommonFactory CompileCommonFactory => Resolve<ICompileCommonFactory>();

        public ICollection<IValueDbMemberSupplierBase> GetValueDbMemberSuppliersForDriverCovers()
        {
            // Starts with the common F_TargetAdd, F_TargetTimeoutArray and GlobalQueryWatchProg
            // suppliers. The cover-specific suppliers are appended after them.
            var suppliers = CompileCommonFactory.CommonValuePackagesFactory.FromValueSuppliers().Cast<IValueDbMemberSupplierBase>().ToList();
            // The RIO cover address and its coded number form a pair, and each uses its own
            // NoRioNoChGValueSelection.
            suppliers.Add(CreateNewMemberSupplier(new NoRioNoChGValueSelection(), FailsafeLibraryPlusBlockParamType.F_RIO_COV_Add));
            suppliers.Add(CreateNewCodedMemberSupplier(new NoRioNoChGValueSelection(), FailsafeLibraryPlusBlockParamType.F_RIO_COV_Nr));
            suppliers.Add(new NumByteHostRcvCrcValueSupplier());
            suppliers.Add(new NumByteHostSendCrcValueSupplier());
            // The echo reference and its coded CRC form a pair, and each uses its own
            // NotFCrcSeedValueSelection.
            suppliers.Add(CreateNewMemberSupplier(new NotFCrcSeedValueSelection(), FailsafeLibraryPlusBlockParamType.F_BS_COV_EchoRef));
            suppliers.Add(CreateNewCodedMemberSupplier(new NotFCrcSeedValueSelection(), FailsafeLibraryPlusBlockParamType.F_BS_COV_EchoRefCRC));
            suppliers.Add(new FromModuleBSignature(Resolve<IFailsafeCodedProtection>().IdentifierMappingFactory));
            // The receive-CRC supplier and the PDU init supplier each get their own PduCalculation
            // with a freshly created data member resolver.
            suppliers.Add(new Crc2HostRcvValueSupplier(new PduCalculation(Resolve<IInterfaceCommonFactory>().CreateDataMemberResolver())));
            suppliers.Add(new PduInitArrayValueSupplier(new PduCalculation(Resolve<IInterfaceCommonFactory>().CreateDataMemberResolver())));
            suppliers.Add(new CrcSeedValueSupplier());
            suppliers.Add(new CrcSeedCorrValueSupplier(Resolve<IFailsafeCodedProtection>().IdentifierMappingFactory));
            suppliers.Add(new CNincrNr_64_1ValueSupplier());
            suppliers.Add(new CNincrNr_64_2ValueSupplier());
            return suppliers;
        }

        public ICallValueSupply CreateCallWiringValuesSupply(IFCpu fCpu)
        {
            // Classic CPUs are rejected with InvalidOperationException before any supply is
            // created.
            if(fCpu.TypeInformation.IsClassic)
                throw new System.InvalidOperationException("Call wirings are only available for plus cpus.");
            // Passes this factory to the supply along with the CPU.
            return new CoverCallWiringValuesSupply(fCpu, this);
        }

        /// <summary>
        /// Delegates to the common values package factory, using the value selection the caller
        /// passes in rather than the shared one.
        /// </summary>
        private IValueDbMemberSupplier CreateNewMemberSupplier(IValueSelection valueSelection,
            FailsafeLibraryPlusBlockParamType handledAlgorithm)
            => CompileCommonFactory.CommonValuePackagesFactory.CreateNewMemberSupplier(valueSelection, handledAlgorithm);

        private IValueDbMemberSupplier CreateNewCodedMemberSupplier(IValueSelection valueSelection,
            FailsafeLibraryPlusBlockParamType handledAlgorithm)
            => CompileCommonFactory.CommonValuePackagesFactory.CreateNewCodedMemberSupplier(valueSelection, handledAlgorithm);

    }
}
