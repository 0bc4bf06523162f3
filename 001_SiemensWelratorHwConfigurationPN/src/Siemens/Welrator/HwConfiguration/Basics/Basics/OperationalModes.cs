namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
        [System.Flags]
    public enum OperationalModes : long
    {
        /// <summary>No mode set.</summary>
        None = 0,
        CheckConsiForwarderOutside = 1L << 0,
        ConfigContextBeingClosed = 1L << 1,
        CopyOrCutPublic = 1L << 2,
        DeserializeCompleted = 1L << 3,
        DeviceModelUpdated = 1L << 4,
        InsideCreate = 1L << 5,
        IsConvertOperation = 1L << 6,
        ModeLess = 1L << 7,
        NewConfigContextBeingCreated = 1L << 8,
        NotProcessSubnetRemovedEvent = 1L << 9,
        Offline = 1L << 10,
        Slave = 1L << 11,
        AdditionalMessages = 1L << 12,
        BulkCreation = 1L << 13,
        ReadOnly = 1L << 14,
        SlotUsedByLowerLevel = 1L << 15,
        OfflineToolMask = 1L << 16,
        CopyOperation = 1L << 17,
        /// <summary>The device item can switch its IO system type although that type is otherwise unchangeable (read as DeviceItemOperatingModes.SupportingUnchangeableIoSystemTypeSwitching).</summary>
        SupportingUnchangeableIoSystemTypeSwitching = 1L << 18,
        /// <summary>The configuration is opened to upgrade its project (a temporary context, whose objects are only checked).</summary>
        ProjectUpgrade = 1L << 31,
        // The modes the ACFs of part 002 test (a module; an exchange; objects that exist only for a paste special
        // or by comment; changes by the PROFINET functions or a hardware update; a replaceable GSD module; a copy
        // by the process automation's update engine).
        Module = 1L << 19,
        ExchangeAction = 1L << 20,
        TemporaryByPasteSpecial = 1L << 21,
        TemporaryByComment = 1L << 22,
        Profinet = 1L << 23,
        Hardwareupdate = 1L << 24,
        Replaceable = 1L << 25,
        PEAUpdateEngine = 1L << 26,
        // The modes the interface module ACFs of part 002 test: an object connected online, one of a clone
        // operation, and a CPU (rack) in production diagnostics or standby.
        Online = 1L << 27,
        Clone = 1L << 28,
        ProdDiag = 1L << 29,
        Standby = 1L << 30,
        // The modes the consistency checks of part 002 test: a simulated object, an object being upgraded.
        // Its own bit: the upgrade of a project (bit 31) is tested apart from it.
        SimulationMode = 1L << 36,
        Upgrade = 1L << 32,
        // The modes the front panel display tests: an object of the device configuration editor of a CPU or of a
        // namespace, and a master of the field level (its slave is Slave above).
        DeviceConfigurationEditorCpu = 1L << 33,
        DeviceConfigurationEditorNamespace = 1L << 34,
        Master = 1L << 35
    }
}
