#pragma warning disable CS0034
#pragma warning disable CS0108
#pragma warning disable CS0109
#pragma warning disable CS0114

namespace Siemens.Welrator.Lang.Model.Debugging
{
    using System;
    using System.CodeDom.Compiler;
    using Siemens.Automation.ObjectFrame;
    using MonikaSortKey=Siemens.Automation.ObjectFrame.CoreCompatibilitySortKey;
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum MonOptLevel
    {
        Null = 0,
        Bit = 1,
        Byte = 3,
        Word = 4,
        Dword = 5,
        Noper = 14,
        Full = 15,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Default = 16,
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum VatJob
    {
        Monitor = 0,
        Modify = 1,
        Force = 2,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        MonitorJob = 3,
        ForceJob = 4,
        UserJob = 5,
        ContinuousWrite = 6,
        DeviceJob = 7,
        ModifyTagViaDebuginfo = 8,
        ForceValues = 9,
        Read = 10,
        Monitoring = 11,
        MonitorWithValidStatusBits = 12,
        FreeSelect = 13,
        PresetToMonitoredValues = 14,
        VarMonitor = 15,
        All = 16,
        Forcing = 17,
        MON = 18,
        ForceOperation = 19,
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IVarItemAttributes : IAttributeSet
    {
        CoreXmlBlob ItemData { get; set; }
        int PartId { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IVarItemContainerAttributes : IAttributeSet
    {
        string Version { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IVarTableAttributeData : IAttributeSet
    {
        CoreArrayInt32 FreeIds { get; set; }
        MonOptLevel MonOptLevel { get; set; }
        int PositionCurrentId { get; set; }
        CoreXmlBlob VarTableLayout { get; set; }
        long WebServerProperties { get; set; }
    }

}
