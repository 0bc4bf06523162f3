namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WiringValuesPackages.Factory
{
    using System.Collections.Generic;
    using System.Linq;

    using Siemens.Welrator.Safety.Compiler.Common;
    using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler.BlockSupply;
    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
    using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Common;
    using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
    using Siemens.Welrator.Safety.Interface.ServiceContainer;
    using Siemens.Welrator.Safety.Interface.TreeBuilder;

    using ICallValueSupply = Siemens.Welrator.Safety.Interface.Compiler.BlockSupply.ICallValueSupply;

    /// <summary>
    ///     Provides operations to make values for the call wiring values package e.g. from a build tree.
    /// </summary>
    internal class SystemCallWiringFactory : FailsafeMakeFactoryBase, ISystemCallWiringFactory
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="SystemCallWiringFactory" /> class.
        /// </summary>
        /// <param name="serviceContainer">
        ///     The service container.
        /// </param>
        public SystemCallWiringFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        /// <summary>
        /// Resolved from the service container on every access, so each read asks the container
        /// again rather than caching a reference here.
        /// </summary>
        public Common.ICompileCommonFactory CompileCommonFactory
        {
            get
            {
                return Resolve<Common.ICompileCommonFactory>();
            }
        }

        /// <summary>
        /// Shortcut to the common value packages factory; every supplier list below starts from its
        /// plain, coded or combined suppliers.
        /// </summary>
        private Common.ICommonValuePackagesFactory CommonValuePackagesFactory
        {
            get
            {
                return this.CompileCommonFactory.CommonValuePackagesFactory;
            }
        }

        /// <summary>
        /// Resolved on every access, like the other service properties in this class.
        /// </summary>
        private IFailsafeCodedProtection FailsafeCodedProtection
        {
            get
            {
                return Resolve<IFailsafeCodedProtection>();
            }
        }

        private IIdentifierMappingFactory IdentifierMappingFactory
        {
            get
            {
                return this.FailsafeCodedProtection.IdentifierMappingFactory;
            }
        }

        /// <summary>
        /// Registers the common factory and the runtime group factory so that the Resolve calls in
        /// this class can find them; base registrations come first.
        /// </summary>
        protected override void RegisterServices()
        {
            base.RegisterServices();
            Register<Common.ICompileCommonFactory, Common.CompileCommonFactory>();
            Register<IRuntimegroupBlFactory, Core.RuntimegroupBlFactory>();
        }

        /// <summary>
        /// Each call returns a new supply bound to this factory, so it sees whatever the container
        /// resolves at the time of use.
        /// </summary>
        public ICallValueSupply CreateCallWiringValuesSupply()
        {
            return new SystemCallWiringValuesSupply(this);
        }

        /// <summary>
        ///     Creates the call wiring values end supply.
        /// </summary>
        public ICallValueSupply CreateCallWiringValuesEndSupply()
        {
            // The end supply is a separate type from the start supply; both take this factory as
            // their source of suppliers.
            return new SystemEndCallWiringValueSupply(this);
        }

        /// <summary>
        ///     Gets the complete value db member suppliers for F-Control Block Single Channel Non-Coded
        /// </summary>
        public ICollection<IValueDbMemberSupplierBase> GetValueDbMemberSuppliersControl1Plain()
        {
            // Plain suppliers come first, then the cycle time supplier, then the keep-former-value
            // supplier; callers receive them in this order.
            var retVal = new List<IValueDbMemberSupplierBase>();

            // plain values
            retVal.AddRange(this.CommonValuePackagesFactory.FromPlainValueSuppliers());

            // other values
            retVal.Add(
                CreateNewMemberSupplier(
                    new CycleTimeValueSelection(Resolve<IRuntimegroupBlFactory>()),
                    FailsafeLibraryPlusBlockParamType.ISelfCycleTime));
            // Adds a supplier that keeps the value a member already holds.
            retVal.Add(new KeepFormerValueSupplier(new DataMemberResolver()));
            return retVal;
        }

        /// <summary>
        ///     Gets the complete value db member suppliers for F-Control Block Single Channel Coded
        /// </summary>
        public ICollection<IValueDbMemberSupplierBase> GetValueDbMemberSuppliersControl1Coded()
        {
            // Coded variant of the single channel list: coded suppliers plus a coded cycle time
            // supplier, with no keep-former-value supplier.
            var retVal = new List<IValueDbMemberSupplierBase>();

            // coded values
            retVal.AddRange(this.CommonValuePackagesFactory.FromCodedValueSuppliers());

            // other values
            retVal.Add(
                CreateCodedNewMemberSupplier(
                    new CycleTimeValueSelection(Resolve<IRuntimegroupBlFactory>()),
                    FailsafeLibraryPlusBlockParamType.ISelfCycleTimeCoded));
            return retVal;
        }

        /// <summary>
        ///     Gets the complete value db member suppliers for F-Control Block 1002 Single Channel Non-Coded
        /// </summary>
        public ICollection<IValueDbMemberSupplierBase> GetValueDbMemberSuppliersControl2Plain()
        {
            // A new list is returned so the caller may add to it without touching the factory's
            // sequence.
            return this.CommonValuePackagesFactory.FromPlainValueSuppliers().ToList();
        }

        /// <summary>
        ///     Gets the complete value db member suppliers for F-Operate
        /// </summary>
        public ICollection<IValueDbMemberSupplierBase> GetValueDbMemberSuppliersForCtrlSm()
        {
            // Plain suppliers are added before coded ones; both sets go into one list for this
            // block.
            var retVal = new List<IValueDbMemberSupplierBase>();

            // plain values
            retVal.AddRange(this.CommonValuePackagesFactory.FromPlainValueSuppliers());

            // coded values
            retVal.AddRange(this.CommonValuePackagesFactory.FromCodedValueSuppliers());
            return retVal;
        }

        /// <summary>
        ///     Gets the complete value db member suppliers for F-UserAck
        /// </summary>
        public ICollection<IValueDbMemberSupplierBase> GetValueDbMemberSuppliersForSystemAckOp()
        {
            // Returns plain suppliers only; the coded counterpart is the next method.
            return this.CommonValuePackagesFactory.FromPlainValueSuppliers().ToList();
        }

        /// <summary>
        ///     Gets the complete value db member suppliers for F-UserAck
        /// </summary>
        public ICollection<IValueDbMemberSupplierBase> GetValueDbMemberSuppliersForSystemAckOpCoded()
        {
            // Coded counterpart of the acknowledgement suppliers, again copied into a new list.
            return this.CommonValuePackagesFactory.FromCodedValueSuppliers().ToList();
        }

        /// <summary>
        ///     Gets the value db member suppliers cpu.
        /// </summary>
        public ICollection<IValueDbMemberSupplierBase> GetValueDbMemberSuppliersCpuCommBlock(IPlainTree plainTree)
        {
            // The CPU communication block gets the combined plain and coded suppliers plus
            // tree-bound suppliers for CRC presets, logical addresses, the opposite address and
            // the DP/DP id.
            var retVal = new List<IValueDbMemberSupplierBase>();

            // coded and plain values
            retVal.AddRange(this.CommonValuePackagesFactory.FromValueSuppliers());

            // other values
            retVal.Add(
                CreateNewMemberSupplier(
                    new CrcCorrectionValueSupply(Resolve<IFailsafeCodedProtection>().IdentifierMappingFactory, plainTree),
                    FailsafeLibraryPlusBlockParamType.PresetCrcValuesCpu));
            // The address, complementary address and DP/DP id suppliers all read from the same
            // plain tree passed in.
            retVal.Add(
                CreateNewMemberSupplier(
                    new LaddrValueSupply(plainTree),
                    FailsafeLibraryPlusBlockParamType.CommLAddr));
            retVal.Add(
                CreateNewMemberSupplier(
                    new ComplementaryLaddrValueSupply(plainTree),
                    FailsafeLibraryPlusBlockParamType.ICommOppositeCommLAddr));
            retVal.Add(
                CreateNewMemberSupplier(new DpDpIdValueSupply(plainTree), FailsafeLibraryPlusBlockParamType.DpDpId));
            // The clear-start supplier is always added last.
            retVal.Add(new ClearStartValueSupplier());
            return retVal;
        }

        /// <summary>
        ///     Gets the value db member suppliers for communication covers.
        /// </summary>
        /// <param name="plainTree">
        ///     The plain tree.
        /// </param>
        public ICollection<IValueDbMemberSupplierBase> GetValueDbMemberSuppliersForCommunicationCovers(IPlainTree plainTree)
        {
            // The signature sum supplier is built from this same signature supplier instance, so
            // both must come from one call to stay linked.
            var retVal = new List<IValueDbMemberSupplierBase>();

            // coded and plain values
            IEnumerable<IValueDbMemberSupplierBase> valueDbMemberSuppliersCpu = this.CommonValuePackagesFactory.FromValueSuppliers();
            IValueDbMemberSupplierBase arrayBSignaturesValueSupplier = this.CreateArrayBSignaturesValueSupplier();
            // The argument must be the ArrayBSignaturesValueSupplier made just above; the cast
            // inside throws for any other type.
            IValueDbMemberSupplierBase arrayBSignatureSumValueSupplier = this.CreateArrayBSignatureSumValueSupplier(arrayBSignaturesValueSupplier);
            IValueDbMemberSupplierBase arrayLengthValueSupplier = this.CreateArrayLengthValueSupplier();
            IValueDbMemberSupplierBase profisafeStructuredDataCrcValueSupplier = this.CreateProfisafeStructuredDataCrcValueSupplier();
            // Common suppliers go first, followed by signatures, their sum, array length and the
            // structured data CRC, in that order.
            retVal.AddRange(valueDbMemberSuppliersCpu);
            retVal.Add(arrayBSignaturesValueSupplier);
            retVal.Add(arrayBSignatureSumValueSupplier);
            retVal.Add(arrayLengthValueSupplier);
            retVal.Add(profisafeStructuredDataCrcValueSupplier);
            return retVal;
        }

        /// <summary>
        ///     Gets the value db member suppliers for X-P-Drivers.
        /// </summary>
        public ICollection<IValueDbMemberSupplierBase> GetValueDbMemberSuppliersXpDriverCovers()
        {
            // Same layout as the communication covers, but uses the X-P signature supplier, a DN
            // sum in place of the signature sum, and a PDU init array in place of the CRC.
            var retVal = new List<IValueDbMemberSupplierBase>();

            // coded and plain values
            IEnumerable<IValueDbMemberSupplierBase> valueDbMemberSuppliersCpu = this.CommonValuePackagesFactory.FromValueSuppliers();
            IValueDbMemberSupplierBase arrayBSignaturesValueSupplier = CreateArrayBSignaturesXPValueSupplier();
            // The DN sum is tied to the signature supplier created just above.
            IValueDbMemberSupplierBase dnSumValueSupplier = CreateDnSumValueSupplier(arrayBSignaturesValueSupplier);
            IValueDbMemberSupplierBase arrayLengthValueSupplier = this.CreateArrayLengthValueSupplier();
            IValueDbMemberSupplierBase pduInitArrayValueSupplier = CreatePduInitArrayValueSupplier();
            retVal.AddRange(valueDbMemberSuppliersCpu);
            retVal.Add(arrayBSignaturesValueSupplier);
            retVal.Add(dnSumValueSupplier);
            retVal.Add(arrayLengthValueSupplier);
            retVal.Add(pduInitArrayValueSupplier);
            return retVal;
        }

        /// <summary>
        ///     Creates the array b signatures value supplier.
        /// </summary>
        public IValueDbMemberSupplierBase CreateArrayBSignaturesValueSupplier()
        {
            // Uses the identifier mapping of the coded protection service.
            return new Common.WiringValuesPackages.ArrayBSignaturesValueSupplier(this.IdentifierMappingFactory);
        }

        /// <summary>
        ///     Creates the array b signature sum value supplier.
        /// </summary>
        /// <param name="arrayBSignaturesValueSupplier">
        ///     The array b signatures value supplier.
        /// </param>
        public IValueDbMemberSupplierBase CreateArrayBSignatureSumValueSupplier(IValueDbMemberSupplierBase arrayBSignaturesValueSupplier)
        {
            // Throws InvalidCastException unless the argument is an ArrayBSignaturesValueSupplier.
            return new Common.WiringValuesPackages.ArrayBSignatureSumValueSupplier((Common.WiringValuesPackages.ArrayBSignaturesValueSupplier)arrayBSignaturesValueSupplier);
        }

        /// <summary>
        ///     Creates the array length value supplier.
        /// </summary>
        public IValueDbMemberSupplierBase CreateArrayLengthValueSupplier()
        {
            return new Common.WiringValuesPackages.ArrayLengthValueSupplier();
        }

        /// <summary>
        ///     Creates the profisafe structured data CRC value supplier.
        /// </summary>
        public IValueDbMemberSupplierBase CreateProfisafeStructuredDataCrcValueSupplier()
        {
            return new Common.WiringValuesPackages.ProfisafeStructuredDataCrcValueSupplier();
        }

        /// <summary>
        ///     Creates the array b signatures X-P-values supplier.
        /// </summary>
        public IValueDbMemberSupplierBase CreateArrayBSignaturesXPValueSupplier()
        {
            return new Common.WiringValuesPackages.ArrayBSignaturesXPValueSupplier(this.IdentifierMappingFactory);
        }

        /// <summary>
        ///     Creates the DN sum value supplier.
        /// </summary>
        /// <param name="arrayBSignaturesValueSupplier">
        ///     The array b signatures value supplier.
        /// </param>
        public IValueDbMemberSupplierBase CreateDnSumValueSupplier(IValueDbMemberSupplierBase arrayBSignaturesValueSupplier)
        {
            // The argument only has to implement IArrayBSignaturesValueSupplier, so both signature
            // supplier kinds can be passed; any other type makes the cast throw.
            return new Common.WiringValuesPackages.DnSumValueSupplier((Common.WiringValuesPackages.IArrayBSignaturesValueSupplier)arrayBSignaturesValueSupplier, this.IdentifierMappingFactory);
        }

        /// <summary>
        ///     Creates the pdu init array value supplier.
        /// </summary>
        public IValueDbMemberSupplierBase CreatePduInitArrayValueSupplier()
        {
            // A new data member resolver is created for every PDU init supplier.
            return new Common.WiringValuesPackages.PduInitArrayValueSupplier(
                new Common.WiringValuesPackages.PduCalculation(Resolve<IInterfaceCommonFactory>().CreateDataMemberResolver()));
        }

        /// <summary>
        ///     Creates the new member supplier.
        /// </summary>
        /// <param name="valueSelection">
        ///     The instance selection.
        /// </param>
        /// <param name="handledAlgorithm">
        ///     The algorithm id.
        /// </param>
        private IValueDbMemberSupplier CreateNewMemberSupplier(IValueSelection valueSelection, FailsafeLibraryPlusBlockParamType handledAlgorithm)
        {
            // Delegates to the common factory to build a plain supplier for the given parameter
            // type.
            return this.CommonValuePackagesFactory.CreateNewMemberSupplier(valueSelection, handledAlgorithm);
        }

        /// <summary>
        ///     Creates the new member supplier.
        /// </summary>
        /// <param name="valueSelection">
        ///     The instance selection.
        /// </param>
        /// <param name="handledAlgorithm">
        ///     The algorithm id.
        /// </param>
        private IValueDbMemberSupplier CreateCodedNewMemberSupplier(IValueSelection valueSelection, FailsafeLibraryPlusBlockParamType handledAlgorithm)
        {
            // Coded counterpart: delegates to the common factory's coded member supplier.
            return this.CommonValuePackagesFactory.CreateNewCodedMemberSupplier(valueSelection, handledAlgorithm);
        }
    }
}
