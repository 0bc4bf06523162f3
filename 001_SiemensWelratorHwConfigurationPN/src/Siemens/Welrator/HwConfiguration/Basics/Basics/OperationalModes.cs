namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
        [System.Flags]
    public enum OperationalModes : long
    {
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
        /// <summary>The object is a module (its ports and submodules check this before acting on their own).</summary>
        Module = 1L << 19,
        /// <summary>The object takes part in an exchange of modules.</summary>
        ExchangeAction = 1L << 20,
        /// <summary>The object was pasted with paste special and exists only for that operation.</summary>
        TemporaryByPasteSpecial = 1L << 21,
        /// <summary>The object exists only for a compare (comment) operation.</summary>
        TemporaryByComment = 1L << 22,
        /// <summary>The object is being created or changed by the PROFINET functions.</summary>
        Profinet = 1L << 23,
        /// <summary>The object is being changed by a hardware update.</summary>
        Hardwareupdate = 1L << 24,
        /// <summary>The GSD module can be replaced by another of its kind.</summary>
        Replaceable = 1L << 25,
        /// <summary>The object is being copied by the update engine of the process automation.</summary>
        PEAUpdateEngine = 1L << 26
    }
}
