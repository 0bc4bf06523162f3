namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy
{
    using Siemens.Welrator.HwConfiguration.Basics.Acf;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies.SubslotDataCreator;

    /// <summary>
    /// Pn device specific implementation of ISubslotDataCreator.
    /// </summary>
    internal class PnDeviceSubslotDataCreator : SubslotDataCreatorBase
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="subslotDataCreatorHelper">Helper interface for costs reasons. Needed for querying sdbStrategy only.</param>
        public PnDeviceSubslotDataCreator(ISubslotDataCreatorHelper subslotDataCreatorHelper)
            : base(subslotDataCreatorHelper)
        {
        }

        /// <see cref="SubslotDataCreatorBase.CreateSubslotDataTemplate"/>
        protected override ARConfigSubslotStruct CreateSubslotDataTemplate(IConfigBase moduleInRackOfInterfaceSubmodule, bool dummySubmodule, bool bAPDUController, IConfigObject interfaceSubmodule)
        {
            ARConfigSubslotStruct subslot = new ARConfigSubslotStruct();

            // The subslot number depends on whether this is a dummy submodule, so a dummy can get
            // a different number from the real module.
            subslot.SubslotNumber = this.GetSubslotNumber(moduleInRackOfInterfaceSubmodule, dummySubmodule);
            // The struct is a value type passed by copy, so the returned copy has to be assigned
            // back. Otherwise the ident number is lost.
            subslot = SetSubslotIdentNumber(moduleInRackOfInterfaceSubmodule, subslot, dummySubmodule);
            subslot.api = this.GetSubslotApi(moduleInRackOfInterfaceSubmodule);

            // The IoType may carry the PackedModule flag, and that changes how
            // AddSubmoduleDataToSubslot lays out the data.
            var ioType = this.GetIoType(moduleInRackOfInterfaceSubmodule);
            // Add the input/output data part of the subslot.
            subslot = this.AddSubmoduleDataToSubslot(ioType, subslot, moduleInRackOfInterfaceSubmodule, interfaceSubmodule, bAPDUController);
            return subslot;
        }

        /// <see cref="SubslotDataCreatorBase.GetIoType"/>
        protected override Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.IoType GetIoType(IConfigBase moduleInRackOfInterfaceSubmodule)
        {
            var isRead = new AttributeAccessCode();
            // If the attribute is missing, the cast still goes through with whatever value the
            // read returned. isRead is not checked here.
            var ioType = (Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.IoType)moduleInRackOfInterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>(Siemens.Welrator.HwConfiguration.Basics.Basics.AttributeNamesPnIo.IoType, isRead);
            // PackedModule is ORed onto the type rather than replacing it, so the input/output
            // bits stay intact. For example, Output combined with the flag still tests as Output.
            if (AddressUtility.IsPackedModule(moduleInRackOfInterfaceSubmodule.ConfigObject.CoreObject))
            {
                //Set IoType to indicate packed Module
                ioType |= Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.IoType.PackedModule;
            }
            return ioType;
        }

        /// <summary>
        /// Sets the ident number of the subslot.
        /// </summary>
        /// <param name="moduleInRackOfInterfaceSubmodule">The module.</param>
        /// <param name="subslot">The subslot data.</param>
        /// <param name="dummySubmodule">if set to <c>true</c> [dummy submodule].</param>
        /// <returns>The subslot data filled in.</returns>
        private ARConfigSubslotStruct SetSubslotIdentNumber(IConfigBase moduleInRackOfInterfaceSubmodule, ARConfigSubslotStruct subslot, bool dummySubmodule)
        {
            // for a dummy submodule the pn complaint ident number shall always be 0x00000000
            subslot.SubmoduleIdentNr = dummySubmodule ? 0 : SubslotDataCreatorHelper.GetPnSubmoduleIdentNumber(moduleInRackOfInterfaceSubmodule);
            // The caller must use this returned copy, because the parameter is a struct copy.
            return subslot;
        }

    }
}
