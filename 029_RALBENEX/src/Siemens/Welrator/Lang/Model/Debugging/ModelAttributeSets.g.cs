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
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum VatJob
    {
        Monitor = 0,
        Modify = 1,
        Force = 2,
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
