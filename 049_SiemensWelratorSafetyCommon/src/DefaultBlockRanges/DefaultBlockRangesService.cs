/*
 * Computes default block-number ranges for a failsafe CPU and stores them in its F-program
 * settings. For each range type, the safety client supplies the range, and that range is written
 * through the type's block-range object. If the safety client throws its own exception, the CPU's
 * hardware limits are copied in instead. GetBlockRange computes a range locally with the
 * calculator factory and stores nothing. The repositories in this file provide the two sides of
 * each block-range object: hardware attributes for input and program settings for output.
 * DefaultBlockRangesFactory builds these pairings fresh on each call.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Common.DefaultBlockRanges.BlockRangeCalculator;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.SafetyClient;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.DefaultBlockRanges
{
    internal class DefaultBlockRangesService : AbstractDlc, IDefaultBlockRanges, ISafetyCpuBlockRange
    {
        #region Constructors

        private DefaultBlockRangesService()
        {
            
        }
        #endregion
    
    
        #region Properties
        /// <summary>
        /// Resolved again on every access rather than cached. This works only after OnPostAttach
        /// has registered the service.
        /// </summary>
        private ISafetyClientService SafetyClientService
        {
            get { return this.Resolve<ISafetyClientService>(); }
        }
        private IDefaultBlockRangesFactory DefaultBlockRangesFactory
        {
            get { return Resolve<IDefaultBlockRangesFactory>(); }
        }
		#endregion


        #region Implementation of IDefaultBlockRanges
        /// <summary>
        /// Does nothing unless the safety client reports that the CPU needs F mode. In that case
        /// six range types are calculated one after another.
        /// </summary>
        public void Calculate(IFCpu cpu)
        {
            if (cpu == null)
            {
                throw new ArgumentNullException("cpu");
            }
            
            var corecpu = cpu.ExtractEncapsulatedCoreObject();

            if (this.SafetyClientService.IsFModeNeeded(corecpu))
            {
                // Each type goes through TryCalculate on its own. A SafetyClientException for one
                // type falls back for that type only and does not stop the rest. Any other
                // exception ends the sequence at that type.
                this.Calculate(cpu, RangeType.IncludingFMNoMainSafety);
                this.Calculate(cpu, RangeType.NotUpdated);
                this.Calculate(cpu, RangeType.NotUploaded);
                this.Calculate(cpu, RangeType.IncludingExistingFMMainSafetyG120);
                this.Calculate(cpu, RangeType.IncludingExistingFMMainSafety);
                this.Calculate(cpu, RangeType.IncludingFMMainSafety);
            }
        }

        /// <summary>
        /// Public entry for a single range type. After the null check it uses the same fallback
        /// path as the full sequence.
        /// </summary>
        public void Calculate(IFCpu cpu, RangeType type)
        {
            if (cpu == null)
            {
                throw new ArgumentNullException("cpu");
            }
            
			TryCalculate(cpu, type);
        }
		
		/// <summary>
        /// Gets the BlockRange for the 
        /// </summary>
        /// <param name="controllerTarget">ICoreObject which belongs to the controller target</param>
        /// <param name="type">RangeType</param>
        public BlockRange GetBlockRange(ICoreObject controllerTarget, RangeType type)
        {
            // Unlike Calculate, this path does not consult the safety client and writes nothing
            // back. The result comes only from the local calculator.
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }
            
            var fCpu = this.FailsafeObjectFactory.Create<IFCpu>(controllerTarget);
            // A fresh block-range object is built for the given type. A type that the factory does
            // not map throws ArgumentOutOfRangeException here.
            var blockTypeRanges = this.DefaultBlockRangesFactory.GetBlockTypeRanges(fCpu, type);
            // The calculator's algorithms are chosen from the same type, so main-safety types get
            // the lower part of the range and the others get the upper part.
            return Resolve<IBlockRangeCalculatorFactory>().CreateCalculator(blockTypeRanges, type).Calculate();
        }
		#endregion


        #region Implementation of Dlc
		/// <summary>
		/// The registrations made here are what the Resolve calls in the properties and in
		/// GetBlockRange depend on, so these services are available only after attach.
		/// </summary>
		protected override void OnPostAttach()
        {
            this.Register<IBlockRangeCalculatorFactory, BlockRangeCalculatorFactory>();
            this.Register<IDefaultBlockRangesFactory, DefaultBlockRangesFactory>();
            this.Register<ISafetyClientService>(Dlcs.SafetyClientService);
        }
        #endregion
        
        
        #region Methods

        /// <summary>
        /// Only SafetyClientException is caught and replaced by the default range. Every other
        /// exception reaches the caller unchanged.
        /// </summary>
        private void TryCalculate(IFCpu fCpu, RangeType type)
        {
            try
            {
                CalculateCore(fCpu, type);    
            }
            catch (SafetyClientException)
            {
                // Falls back to the CPU's hardware limits for this type, so the settings still
                // hold a range after the client fails.
                this.SetDefaultCpuBlockRange(fCpu, type);
            }
            
        }
        
        /// <summary>
        /// Calculates default block range for the CPU with the given data object.
        /// </summary>
        /// <exception cref="ArgumentNullException">When cpu is null</exception>
        private void CalculateCore(IFCpu cpu, RangeType type)
        {   
            // Repeated here because CalculateCore must not reach the factory with a null CPU.
            if (cpu == null)
            {
                throw new ArgumentNullException("cpu");
            }
            
            var dataBlocksRepository = this.DefaultBlockRangesFactory.GetBlockTypeRanges(cpu, type);
            var controllerTarget = cpu.ExtractEncapsulatedCoreObject();
            // The safety client works on the encapsulated core object of the CPU, not on the
            // failsafe wrapper.
            var blockRange = this.SafetyClientService.GetBlockRange(controllerTarget, type);
            // The assignment goes through the type's block-range object into its output
            // repository, which means into the F-program settings.
            dataBlocksRepository.OutputBlockRange = blockRange; 
        }
        
        private void SetDefaultCpuBlockRange(IFCpu fCpu, RangeType type)
        {
            var repository = this.DefaultBlockRangesFactory.GetBlockTypeRanges(fCpu, type);
            // Copies the input range unchanged. If the hardware attributes could not be read, that
            // input is (0, 0).
            repository.OutputBlockRange = repository.InputBlockRange;
        }
        #endregion
    }
    /// <summary>
    /// Read-only view of a CPU's block number limits, read as minimum/maximum attribute pairs from
    /// the hardware configuration. Every setter throws NotSupportedException. The three main-safety
    /// properties read the same attribute pairs as FunctionBlocks, Functions and DataBlocks.
    /// </summary>
    internal class CpuBlockRangeRepository : IBlockRangeRepository
    {
        
        private readonly HwConfiguration.FHwcn.Safety.IHwcnInfo m_HwcnInfo;
        private readonly IFCpu m_FCpu;
        
        public CpuBlockRangeRepository(HwConfiguration.FHwcn.Safety.IHwcnInfo hwcnInfo, IFCpu fcpu)
        {
            m_HwcnInfo = hwcnInfo ?? throw new ArgumentNullException("hwcnInfo");
            m_FCpu = fcpu ?? throw new ArgumentNullException("fcpu");
        }

        #region Implementation of IBlockRangeRepository
        /// <exception cref="System.NotSupportedException">Always</exception>
        public BlockRange FunctionBlocks
        {
            get
            {
                // Each access reads the hardware configuration anew. Nothing is cached.
                return GetBlockRange("FBBlockNumberMinimum","FBBlockNumberMaximum");
            }
            set { throw new NotSupportedException(); }
        }

        /// <exception cref="System.NotSupportedException">Always</exception>
        public BlockRange Functions
        {
            get
            {
                return GetBlockRange("FCBlockNumberMinimum","FCBlockNumberMaximum");
            }
            set { throw new NotSupportedException(); }
        }

        /// <exception cref="System.NotSupportedException">Always</exception>
        public BlockRange DataBlocks
        {
            get
            {
                return GetBlockRange("DBBlockNumberMinimum","DBBlockNumberMaximum");
            }
            set { throw new NotSupportedException(); }
        }

        /// <exception cref="System.NotSupportedException">Always</exception>
        public BlockRange MainSafetyFB
        {
            get
            {
                // Uses the same FB attribute pair as FunctionBlocks, so both properties return
                // equal ranges.
                return GetBlockRange("FBBlockNumberMinimum","FBBlockNumberMaximum");
            }
            set { throw new NotSupportedException(); }
        }

        /// <exception cref="System.NotSupportedException">Always</exception>
        public BlockRange MainSafetyFC
        {
            get
            {
                return GetBlockRange("FCBlockNumberMinimum","FCBlockNumberMaximum");
            }
            set { throw new NotSupportedException(); }
        }

        /// <exception cref="System.NotSupportedException">Always</exception>
        public BlockRange MainSafetyIdb
        {
            get
            {
                return GetBlockRange("DBBlockNumberMinimum","DBBlockNumberMaximum");
            }
            set { throw new NotSupportedException(); }
        }
		#endregion

        /// <summary>
        /// Reads the lower and then the upper attribute for the CPU's core object. Both reads share
        /// one success code passed by reference.
        /// </summary>
        private BlockRange GetBlockRange(string lowerBoundBlockTypeAttributeString, string upperBoundBlockTypeAttributeString)
        {
            // Starts at 0. Each GetCpuInt32Attribute call can change it through ref, and the
            // result depends on its value after both calls.
            HwConfiguration.FHwcn.Safety.SuccessCode success = 0;
            var lowerBound = this.m_HwcnInfo.GetCpuInt32Attribute(lowerBoundBlockTypeAttributeString, this.m_FCpu.ExtractEncapsulatedCoreObject(), ref success, -1);
            var upperBound = this.m_HwcnInfo.GetCpuInt32Attribute(upperBoundBlockTypeAttributeString, this.m_FCpu.ExtractEncapsulatedCoreObject(), ref success, -1);

            // Unless the code left after both reads is S_OK, the range is (0, 0) rather than a
            // partial range. For example, a failed read gives (0, 0) instead of (lower, -1).
            if (success != HwConfiguration.FHwcn.Safety.SuccessCode.S_OK)
            {
                return new BlockRange(0, 0);
            }

            return new BlockRange(lowerBound, upperBound);
        }
    }
    /// <summary>
    /// Pass-through repository. Each property reads or writes the member of the same name on the
    /// program settings' BlockRanges, with no checks, so values written here land directly in the
    /// F-program settings.
    /// </summary>
    internal class FProgramBlockRangeRepository : IBlockRangeRepository
    {
        private readonly IFProgramSettings m_FProgramSettings;
        
        public FProgramBlockRangeRepository(IFProgramSettings programSettings)
        {
            m_FProgramSettings = programSettings ?? throw new ArgumentNullException("programSettings");
        }
        #region Implementation of IBlockRangeReposiotry

        public BlockRange FunctionBlocks
        {
            get
            {
                // BlockRanges is fetched from the settings on each access, so a replaced
                // BlockRanges object is picked up.
                return m_FProgramSettings.BlockRanges.FunctionBlocks;
            }
            set
            {
                m_FProgramSettings.BlockRanges.FunctionBlocks = value;
            }
        }

        public BlockRange Functions
        {
            get
            {
                return m_FProgramSettings.BlockRanges.Functions;
            }
            set
            {
                m_FProgramSettings.BlockRanges.Functions = value;
            }
        }

        public BlockRange DataBlocks
        {
            get
            {
                return m_FProgramSettings.BlockRanges.DataBlocks;
            }
            set
            {
                m_FProgramSettings.BlockRanges.DataBlocks = value;
            }
        }

        public BlockRange MainSafetyFB
        {
            get
            {
                return m_FProgramSettings.BlockRanges.MainSafetyFB;
            }
            set
            {
                m_FProgramSettings.BlockRanges.MainSafetyFB = value;
            }
        }

        public BlockRange MainSafetyFC
        {
            get
            {
                return m_FProgramSettings.BlockRanges.MainSafetyFC;
            }
            set
            {
                m_FProgramSettings.BlockRanges.MainSafetyFC = value;
            }
        }

        public BlockRange MainSafetyIdb
        {
            get
            {
                return m_FProgramSettings.BlockRanges.MainSafetyIdb;
            }
            set
            {
                m_FProgramSettings.BlockRanges.MainSafetyIdb = value;
            }
        }
        #endregion
    }
    /// <summary>
    /// Pairs the CPU's block number limits (input, from the hardware configuration) with the ranges kept in the
    /// F-program settings (output) for the block kind a range type names.
    /// </summary>
    internal class DefaultBlockRangesFactory : AbstractFactory, IDefaultBlockRangesFactory
    {
        public DefaultBlockRangesFactory(Interface.ServiceContainer.IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
            // The hardware configuration information comes from the facade, as for the other factories of this part.
            Register<HwConfiguration.FHwcn.Safety.IHwcnInfo>(Dlcs.FEngineFacadeDlc);
        }

        /// <summary>
        /// Creates new input and output repositories on each call, so no state is shared between
        /// calls or between CPUs.
        /// </summary>
        public IBlockTypeRanges GetBlockTypeRanges(IFCpu fCpu, RangeType type)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }

            // Input limits come from the IHwcnInfo registered in RegisterServices, and output goes
            // to the CPU's own F-program settings.
            var input = new CpuBlockRangeRepository(Resolve<HwConfiguration.FHwcn.Safety.IHwcnInfo>(), fCpu);
            var output = new FProgramBlockRangeRepository(fCpu.FProgramSettings);
            switch (type)
            {
                case RangeType.FFB:
                    return new FbBlockRanges(input, output);
                case RangeType.FFC:
                    return new FcBlockRanges(input, output);
                case RangeType.FDB:
                    return new DbBlockRanges(input, output);
                case RangeType.MainSafetyFB:
                    return new MainSafetyFBBlockRanges(input, output);
                case RangeType.MainSafetyFC:
                    return new MainSafetyFCBlockRanges(input, output);
                case RangeType.MainSafetyIDB:
                    return new MainSafetyIdbBlockRanges(input, output);
                // Only the six block-kind types are mapped. Any other RangeType ends in
                // ArgumentOutOfRangeException.
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
    }
}
