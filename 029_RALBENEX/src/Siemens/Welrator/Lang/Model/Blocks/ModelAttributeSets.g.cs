#pragma warning disable CS0034
#pragma warning disable CS0108
#pragma warning disable CS0109
#pragma warning disable CS0114

namespace Siemens.Welrator.Lang.Model.Blocks
{
    using System;
    using System.CodeDom.Compiler;
    using Siemens.Automation.ObjectFrame;
    using MonikaSortKey=Siemens.Automation.ObjectFrame.CoreCompatibilitySortKey;
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum LoadableSourceUsage
    {
        Undef = 0,
        Interface = 1,
        Body = 2,
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum ProgrammingContext
    {
        Plain = 0,
        Actions = 1,
        Interlock = 2,
        PreOperation = 3,
        PostOperation = 4,
        Supervision = 5,
        Transition = 6,
        AddInfos = 7,
        RuntimeUnit = 8,
        StartTransition = 9,
        StartStep = 10,
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [FlagsAttribute]
    public enum ResourceType
    {
        None = 0,
        NotCounted = 1,
        LowLatency = 2,
        NativeBlobs = 4,
        // Members the PLC languages name that this copy lacked (values follow the last one; those the code blocks test as
        // flags: running as low latency is LowLatency, running as standard and the time resource have bits of their own).
        Cpu = 5,
        // Written as the block's LowLatency attribute: the low-latency flag.
        RunAsLowlatency = LowLatency,
        // Both write TOBlockSetNumber="1", which the import reads back as TimeResource.
        RunAsStandard = TimeResource,
        TechnologyObject = 8,
        TimeResource = 16,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        // The three the loader tests are its low-latency flag (written as the block's low-latency attribute, counted
        // as low-latency work memory, given as the PLC content's low-latency flag): nothing sets them apart from it.
        Highspeed = LowLatency,
        LL = LowLatency,
        MemoryAllocationCategory0XML = LowLatency,
        // The upload's resources of a block by whether it uses the low-latency work area: it is the low-latency flag
        // (what the download writes back as the block's low-latency attribute), or no flag of it.
        PerformanceProfile1 = LowLatency,
        Low = None,
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum TargetGroup
    {
        Undef = 0,
        Classic = 1,
        Plus = 2,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        AllStandardFamilies = 3,
        CrossPlattformTargetGroup = 4,
        Default = 5,
        DiagBlock = 6,
        General = 7,
        IEC_LANGUAGES = 8,
        MasterCopy = 9,
        // The block factory's name of no target group (a new block's: Undef), whose logic it takes from the controller.
        None = Undef,
        PLCUser = 11,
        PlcContentConvetorOfflineOnlineCode = 12,
        PlcLanguage = 13,
        PlcPlus = 14,
        PlusLib = 15,
        Program = 16,
        S7 = 17,
        S71500 = 18,
        SE71 = 19,
        STANDARD = 20,
        SimpleTarget = 21,
        Standard = 22,
        TIA_LIBRARY = 23,
        Target = 24,
        // The block logic's name of no target group (a block made without one: Undef).
        Undefined = Undef,
        Unspecified = 26,
        multi = 27,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        OnlyHMI = 28,
        Ultra = 29,
        // The block logic's name of no target group, whose target context is the empty one (a block made without one: Undef).
        TargetIndependend = Undef,
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum UnitSubtype
    {
        Undef = 0,
        Visible = 1,
        Invisible = 2,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Network = 3,
        Standard = 4,
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IPeripheralAccessErrorEventData : IAttributeSet
    {
        int AccessErrorMode { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface VelvoTroHeaderData : IAttributeSet
    {
        string HeaderAuthor { get; set; }
        string HeaderFamily { get; set; }
        string HeaderName { get; set; }
        string HeaderVersion { get; set; }
        // Members the PLC languages name that this copy lacked (the block's time stamps).
        System.DateTime CodeModified { get; set; }
        System.DateTime InterfaceModified { get; set; }
        System.DateTime LoadRelevantModified { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IProgramInformationResultData : IAttributeSet
    {
        long HWCNChecksum { get; set; }
        System.DateTime LastMakeRun { get; set; }
        string LastProjectLanguage { get; set; }
        string MDD { get; set; }
        long ProgramChecksum { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IProgramInformationSourceData : IAttributeSet
    {
        CoreXmlBlob ElementTaskCardSettings { get; set; }
        CoreXmlBlob ElementTaskCardSettingsCurrent { get; set; }
        System.DateTime LastTaskCardSettingsModification { get; set; }
        CoreXmlBlob LibraryTaskCardSettings { get; set; }
        CoreXmlBlob LibraryTaskCardSettingsCurrent { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [CLSCompliantAttribute(false)]
    public interface ISynchronousCycleEventData : IAttributeSet
    {
        bool AutomaticMinimum { get; set; }
        [CLSCompliantAttribute(false)]
        uint DataCycleFactor { get; set; }
        [CLSCompliantAttribute(false)]
        uint IOsystemNumber { get; set; }
        [CLSCompliantAttribute(false)]
        uint TCA_Start { get; set; }
        [CLSCompliantAttribute(false)]
        uint TCA_Valid { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface ITOProxyData : IAttributeSet
    {
        CoreBlob Data { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface ITimeOfDayEventData : IAttributeSet
    {
        int Execution { get; set; }
        bool LocalTime { get; set; }
        OBStarttime Start { get; set; }
        int State { get; set; }
        int Threshold { get; set; }
        int Weekday { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [CLSCompliantAttribute(false)]
    public interface ITransformationEventData : IAttributeSet
    {
        [CLSCompliantAttribute(false)]
        ushort TrafoDBNumber { get; set; }
    }

}
