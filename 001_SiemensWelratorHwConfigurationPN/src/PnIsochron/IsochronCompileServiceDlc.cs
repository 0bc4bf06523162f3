using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron
{
    using System;
    using System.Runtime.InteropServices;
    using Siemens.Automation.Basics;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Structs;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.Isochron;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

    /// <summary>
    /// IsochronCompileServiceDlc class.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    internal class IsochronCompileServiceDlc : IDlc, IIsochronCompileServiceDlc
    {
        #region Fields

        /// <summary>
        /// Working context
        /// </summary>
        private IWorkingContext m_WorkingContext;

        /// <summary>
        /// Isochron ioController data block for LSA
        /// </summary>
        private IsochronModeDataBlockStruct m_IsochronModeDataBlock;

        private IsoSendClockFacade m_SendClockFacade;
        #endregion

        #region Properties

        private IsoSendClockFacade SendClockFacade => m_SendClockFacade ?? (m_SendClockFacade = new IsoSendClockFacade());

        #endregion

        #region IDlc Member

        /// <summary>
        /// Possibility to unload the DLC.
        /// </summary>
        public PreDetachResults CanUnload
        {
            get { return PreDetachResults.Released; }
        }

        /// <summary>
        /// Returns the DLC class name.
        /// </summary>
        public string ClassName => GetType().Name;

        /// <summary>
        /// Gets the working context from the interface of DLC
        /// </summary>
        public IWorkingContext WorkingContext => m_WorkingContext;

        /// <summary>
        /// Set the working context on the interface for the rest of DLCs.
        /// </summary>
        /// <param name="workingContext">Working Context.</param>
        /// <returns>Return true, if succeeds.</returns>
        public bool Attach(IWorkingContext workingContext)
        {
            if(workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            m_WorkingContext = workingContext;
            return true;
        }

        /// <summary>
        /// Clone the DLC.
        /// </summary>
        /// <param name="workingContext">Working Context.</param>
        /// <returns>The cloned DLC.</returns>
        public IDlc Clone(IWorkingContext workingContext)
        {
            return new IsochronCompileServiceDlc();
        }

        /// <summary>
        /// Detach the DLC.
        /// </summary>
        public void Detach()
        {
            m_WorkingContext = null;
        }

        /// <summary>
        /// Execute things after attach
        /// </summary>
        public void PostAttach()
        {
        }

        /// <summary>
        /// Execute things before detach call.
        /// </summary>
        public void PreDetach()
        {
        }

        #endregion IDlc Member

        #region Public Methods

        /// <summary>
        /// Computes the binary data to be written to the "LSA" data block of an IoController.
        /// Usually this method is called directly by the IoController.
        /// </summary>
        /// <param name="cpu">The CPU to which the IO-Controller is assigned.</param>
        /// <param name="module">The Systemcarrier.</param>
        /// <returns>array of bytes </returns>
        public byte[] GetCentralIsochronousModeData(IConfigBase cpu, IConfigBase module)
        {
            if(cpu == null)
            {
                throw new ArgumentNullException(nameof(cpu));
            }

            if(module == null)
            {
                throw new ArgumentNullException(nameof(module));
            }
            
            // The block is kept in a field only while one call runs, so this method is not
            // reentrant; the helpers below write into this instance.
            m_IsochronModeDataBlock = new IsochronModeDataBlockStruct();

            // Each step sets its own fields of the block, so the order of these four calls does
            // not change the bytes produced.
            this.SetBlockHeader();
            this.SetSendClockRelevantAttributes(cpu.CoreObject);
            this.SetCpuRelevantAttributes(cpu);
            this.SetSlotNumbers(module);

            // The field is cleared after serialising so that no block data stays alive between
            // calls.
            byte[] returnArray = m_IsochronModeDataBlock.ToByteArray();
            m_IsochronModeDataBlock = null;

            return returnArray;
        }

        /// <summary>
        /// Determines the value of the leading ioSystemNumber additional field (LIDM).
        /// This method delegates depending on the passed <paramref name="busSystemCarrier"/>.
        /// </summary>
        /// <param name="busSystemCarrier">
        /// Pass the bus system carrier (which actually represents the leading ioSystem) to retrieve the leading ioSystemNumber from.
        /// </param>
        /// <param name="number">Address identifier of the leading ioSystem.</param>
        /// <returns>
        /// <c>true</c> if the leading ioSystemNubmer could be retrieved successfully, <c>false</c> otherwise.
        /// </returns>
        public bool TryGetLeadingIoSystemNumber(ICoreObject busSystemCarrier, out uint number)
        {
            // The out value is 0 on every path that returns false.
            number = 0;
            if(busSystemCarrier == null)
            {
                return false;
            }

            var configBase = busSystemCarrier.GetConfigObject();
            if(configBase == null)
            {
                return false;
            }

            // A carrier that is neither a CPU nor an interface submodule has no provider, and the
            // result is false.
            return this.GetBusNumberProvider(busSystemCarrier)?.TryGetLeadingIOSystemNumber(out number) ?? false;
        }

        /// <summary>
        /// Sets the value of the leading ioSystemNumber additional field (LIDM).
        /// This method delegates depending on the passed <paramref name="busSystemCarrier"/>.
        /// </summary>
        /// <param name="busSystemCarrier">
        /// Pass the bus system carrier (which actually represents the leading ioSystem) to set the leading ioSystemNumber for.
        /// </param>
        /// <param name="number">New system-wide ioSystemNumber, must start at "2296446977"</param>
        /// <returns>
        /// <c>true</c> if the leading ioSystemNumber could be set successfully, <c>false</c> otherwise.
        /// </returns>
        public bool TrySetLeadingIoSystemNumber(ICoreObject busSystemCarrier, uint number)
        {
            if(busSystemCarrier == null)
            {
                return false;
            }

            var configBase = busSystemCarrier.GetConfigObject();
            if(configBase == null)
            {
                return false;
            }

            // For a PROFINET interface carrier the provider throws NotSupportedException instead
            // of returning false.
            return this.GetBusNumberProvider(busSystemCarrier)?.TrySetLeadingIOSystemNumber(number) ?? false;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Sets the block Header.
        /// </summary>
        private void SetBlockHeader()
        {
            // These header values are fixed and do not depend on the CPU or module.
            m_IsochronModeDataBlock.BlockLength = 28;
            m_IsochronModeDataBlock.BlockType = 516;
            m_IsochronModeDataBlock.BlockVersionHigh = 1;
            m_IsochronModeDataBlock.BlockVersionLow = 0;
        }

        /// <summary>
        /// Sets the send clock relevant attributes.
        /// </summary>
        /// <param name="cpu">The cpu.</param>
        private void SetSendClockRelevantAttributes(ICoreObject cpu)
        {
            // The send clock factor is narrowed to int when it is stored in the block.
            m_IsochronModeDataBlock.TDC = (int) this.SendClockFacade.GetSendClockFactor(cpu);
            m_IsochronModeDataBlock.CACF = this.SendClockFacade.GetCACF(cpu);
        }

        /// <summary>
        /// Sets the cpu relevant attributes.
        /// </summary>
        /// <param name="cpu">The cpu.</param>
        private void SetCpuRelevantAttributes(IConfigBase cpu)
        {
            // A missing attribute gives 0 instead of failing.
            m_IsochronModeDataBlock.TI = cpu.AttributeAccess.GetAnyAttribute<uint>("PnIsoTi", new AttributeAccessCode(), 0U);
            m_IsochronModeDataBlock.TO = cpu.AttributeAccess.GetAnyAttribute<uint>("PnIsoTo", new AttributeAccessCode(), 0U);

            // Convert.ToUInt32 throws OverflowException if the stored long is negative or above
            // uint.MaxValue.
            m_IsochronModeDataBlock.T_InputValid =
                Convert.ToUInt32(cpu.AttributeAccess.GetAnyAttribute<long>("PnIsoT_IO_InputValid", new AttributeAccessCode(), 0L));
            m_IsochronModeDataBlock.T_OutputValid =
                Convert.ToUInt32(cpu.AttributeAccess.GetAnyAttribute<long>("PnIsoT_IO_OutputValid", new AttributeAccessCode(), 0L));
        }

        /// <summary>
        /// Sets the slot numbers. 
        /// </summary>
        /// <param name="module">The module.</param>
        private void SetSlotNumbers(IConfigBase module)
        {
            // Defaults of slot 0 and subslot 1 remain when the item is neither a submodule nor a
            // module.
            int slotNumber = 0;
            int subSlotNumber = 1;
            DeviceItemType deviceItem = DeviceItemType.Get(module);

            if(deviceItem.Submodule)
            {
                // For a submodule, the subslot comes from the item itself and the slot from the
                // position of its container.
                subSlotNumber = module.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", new AttributeAccessCode(), 1);

                IConfigBase deviceItemOfThisModule =
                    module.LinkAccess.GetLinkedObject((int) BaseDeviceItemData.Container);
                if(null != deviceItemOfThisModule)
                    slotNumber = deviceItemOfThisModule.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), 0);
            }
            else if (deviceItem.Module)
            {
                slotNumber = module.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), 0);
            }

            m_IsochronModeDataBlock.SlotNumber = slotNumber;
            m_IsochronModeDataBlock.SubSlotNumber = subSlotNumber;
        }

        /// <summary>
        /// The order of checks matters: CPU first, then PROFINET interface, and any other interface
        /// submodule falls to the DP provider.
        /// </summary>
        private BusNumberProvider GetBusNumberProvider(ICoreObject busSystemCarrier)
        {
            var carrierType = DeviceItemType.Get(busSystemCarrier);
            if(carrierType.Cpu)
            {
                return new CentralBusNumberProvider(busSystemCarrier);
            }

            if(carrierType.InterfaceSubmodule && AttributeUtilities.IsPnInterfaceSubmodule(busSystemCarrier.GetConfigObject()))
            {
                return new ProfinetBusNumberProvider(busSystemCarrier);
            }

            if(carrierType.InterfaceSubmodule)
            {
                return new DpiBusNumberProvider(busSystemCarrier);
            }
            
            return null;
        }

        #endregion

        private abstract class BusNumberProvider
        {
            protected BusNumberProvider(ICoreObject busSystemCarrier)
            {
                this.Carrier = busSystemCarrier;
            }

            protected ICoreObject Carrier { get; set; }

            public abstract bool TryGetLeadingIOSystemNumber(out uint number);
            public abstract bool TrySetLeadingIOSystemNumber(uint number);

            /// <summary>
            /// The number is 2296446976 plus the I/O system's logical address, e.g. address 1 gives
            /// 2296446977. The first interface submodule whose position equals syncMode and that
            /// has an I/O system wins.
            /// </summary>
            protected static bool TryGetIoSystemRIDForSyncMode(ICoreObject cpu, int syncMode, out uint number)
            {
                // Calculate ioSystem number from synchronization mode
                // Addresses with these numbers need to be allocated by the controller, otherwise compile
                // errors will arise.
                var interfaceSubmodules = NavigationUtilities.GetInterfaceSubmodules(cpu);
                if (interfaceSubmodules == null)
                {
                    number = 0;
                    return false;
                }

                foreach (ICoreObject interfaceSubmodule in interfaceSubmodules)
                {
                    if (AttributeUtilities.GetPositionNumber(interfaceSubmodule) == syncMode)
                    {
                        var confLink = interfaceSubmodule.GetConfigObject();
                        // If the interface has no real I/O system, the virtual I/O system of its
                        // config object is used instead.
                        var ioSystem = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(interfaceSubmodule) ??
                                       NavigationUtilities.GetVirtualIoSystem(confLink)?.ConfigObject.CoreObject;
                        if (ioSystem != null)
                        {
                            uint lAddress = Utility.GetLAddress(ioSystem.GetConfigObject());
                            number = 2296446976 + lAddress;
                            return true;
                        }
                    }
                }

                number = 0;
                return false;
            }

            /// <summary>
            /// syncMode is written only on a match. On false it keeps the caller's value, which
            /// callers rely on as a default.
            /// </summary>
            protected static bool TryGetSyncModeForIoSystemRID(ICoreObject cpu, uint number, ref int syncMode)
            {
                // Calculate synchronization mode from ioSystem number.
                var interfaceSubmodules = NavigationUtilities.GetInterfaceSubmodules(cpu);
                if (interfaceSubmodules == null)
                {
                    return false;
                }
                
                foreach (ICoreObject interfaceSubmodule in interfaceSubmodules)
                {
                    var position = AttributeUtilities.GetPositionNumber(interfaceSubmodule);
                    var confLink = interfaceSubmodule.GetConfigObject();
                    var ioSystem = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(interfaceSubmodule) ??
                                 NavigationUtilities.GetVirtualIoSystem(confLink)?.ConfigObject.CoreObject;
                    if (ioSystem != null)
                    {
                        uint lAddress = Utility.GetLAddress(ioSystem.GetConfigObject());
                        uint thisNumber = 2296446976 + lAddress;
                        // The first interface submodule whose derived number matches wins; its
                        // position becomes the sync mode.
                        if(thisNumber == number)
                        {
                            syncMode = position;
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        private class CentralBusNumberProvider : BusNumberProvider
        {
            internal CentralBusNumberProvider(ICoreObject busSystemCarrier) : base(busSystemCarrier)
            {
            }

            public override bool TryGetLeadingIOSystemNumber(out uint number)
            {
                var cpu = Carrier.GetConfigObject();

                if(cpu == null)
                {
                    number = 0;
                    return false;
                }

                bool isIsochron = cpu.AttributeAccess.GetAnyAttribute<bool>("PnIsochron", new AttributeAccessCode(), false);

                // If the central PN is not isochronous, it is not a leading ioSystem => no leading ioSystemNumber at all.
                if(isIsochron)
                {
                    int syncMode = AttributeUtilities.GetPnIsoSynchronizationMode(Carrier);
                    // This is a success with number 0, not a failure.
                    if(syncMode == 0)
                    {
                        // Synchronization mode "automatic minimum cycle time" = 0 => we have no
                        // leading ioSystemNumber.
                        // In this case ioSystemNumber is not evaluated by the runtime => number may remain 0.
                        number = 0;
                        return true;
                    }

                    return TryGetIoSystemRIDForSyncMode(Carrier, syncMode, out number);
                }

                // A central PN that is not isochronous returns false.
                number = 0;

                return false;
            }

            /// <summary>
            /// The central leading number cannot be set here; this always returns false.
            /// </summary>
            public override bool TrySetLeadingIOSystemNumber(uint number)
            {
                return false;
            }
        }

        private class DpiBusNumberProvider : BusNumberProvider
        {
            private const int s_AutomaticMinimumClock = -1;
            private const int s_ManualClock = -2;
            private const int s_CoupledX142Clock = 0;
            /// <summary>
            /// 65535 / 2 is integer division, so this is 32767 + 1 = 32768.
            /// </summary>
            private const int s_CoupledX150Clock = (int) ushort.MaxValue/2 + 1;

            internal DpiBusNumberProvider(ICoreObject busSystemCarrier) : base(busSystemCarrier)
            {
            }

            public override bool TryGetLeadingIOSystemNumber(out uint number)
            {
                var confLink = Carrier.GetConfigObject();
                if (confLink == null)
                {
                    number = 0;
                    return false;
                }

                IConfigBase profibusClockBase = NavigationUtilities.GetNode(confLink, 1);
                if (profibusClockBase == null)
                {
                    number = 0;
                    return false;
                }

                IConfigBase subnet = NavigationUtilities.GetSubnet(profibusClockBase);
                if (subnet == null)
                {
                    number = 0;
                    return false;
                }


                var code = new AttributeAccessCode();
                int profiSyncMode = subnet.AttributeAccess.GetAnyAttribute<int>("IsoSynchronizationMode", code, 0);
                // A failed read must not fall through with the default 0, because 0 means the
                // X1-42 coupled clock.
                if (!code.IsOkay)
                {
                    number = 0;
                    return false;
                }

                // Automatic or manual clock has no leading I/O system, so the result is a success
                // with number 0.
                if (profiSyncMode == s_AutomaticMinimumClock || profiSyncMode == s_ManualClock)
                {
                    number = 0;
                    return true;
                }

                // This fixed number is the one TrySetLeadingIOSystemNumber maps back to the X1-42
                // mode.
                if (profiSyncMode == s_CoupledX142Clock)
                {
                    // X1-42 clock => special number
                    number = 0x22;
                    return true;
                }

                var cpu = NavigationUtilities.GetCpu(Carrier);
                if (cpu == null)
                {
                    number = 0;
                    return false;
                }

                // Any other mode value is treated as the position number of one of the CPU's
                // interface submodules.
                return TryGetIoSystemRIDForSyncMode(cpu, profiSyncMode, out number);
            }

            public override bool TrySetLeadingIOSystemNumber(uint number)
            {
                var confLink = Carrier.GetConfigObject();
                if (confLink == null)
                {
                    return false;
                }

                IConfigBase profibusClockBase = NavigationUtilities.GetNode(confLink, 1);
                if (profibusClockBase == null)
                {
                    return false;
                }

                IConfigBase subnet = NavigationUtilities.GetSubnet(profibusClockBase);
                if (subnet == null)
                {
                    return false;
                }

                // If no I/O system of the CPU matches the number, the subnet is set to this X150
                // mode.
                int syncMode = s_CoupledX150Clock;

                // Number 0 succeeds without writing the subnet, so the stored mode is left as it
                // was.
                if (number == 0)
                {
                    // Profibus decoupled
                    return true;
                }

                if(number == 0x22)
                {
                    // X1-42 clock
                    syncMode = s_CoupledX142Clock;
                }
                else
                {
                    ICoreObject cpu = NavigationUtilities.GetCpu(Carrier);
                    if(cpu == null)
                    {
                        return false;
                    }
                    // The result is ignored; on no match syncMode keeps the X150 default set
                    // above.
                    TryGetSyncModeForIoSystemRID(cpu, number, ref syncMode);
                }

                return subnet.AttributeAccess.SetAnyAttribute<int>("IsoSynchronizationMode", syncMode).IsOkay;
            }
        }

        private class ProfinetBusNumberProvider : BusNumberProvider
        {
            public ProfinetBusNumberProvider(ICoreObject busSystemCarrier) : base(busSystemCarrier)
            {
            }

            public override bool TryGetLeadingIOSystemNumber(out uint number)
            {
                var confLink = Carrier.GetConfigObject();
                if (confLink == null)
                {
                    number = 0;
                    return false;
                }

                var code = new AttributeAccessCode();
                int syncMode = confLink.AttributeAccess
                    .GetAnyAttribute<int>("PnIrtSendClockSynchronizationMode", code, 0);
                // A failed read, or a mode equal to the interface's own position, yields number 0
                // with success.
                if (!code.IsOkay || syncMode == AttributeUtilities.GetPositionNumber(confLink))
                {
                    number = 0;

                    // In case of PNIO Device, LSA is not needed, hence the sendclock will always be detected correctly
                    // using other methods.
                    return true;
                }

                // The sync mode is looked up as an interface position on the CPU that owns this
                // carrier.
                return TryGetIoSystemRIDForSyncMode(NavigationUtilities.GetCpu(Carrier), syncMode, out number);
            }

            /// <summary>
            /// Callers reaching this through TrySetLeadingIoSystemNumber get an exception rather
            /// than false.
            /// </summary>
            public override bool TrySetLeadingIOSystemNumber(uint number)
            {
                // No LIDM0 in this case.
                throw new NotSupportedException();
            }
        }
    }
}
