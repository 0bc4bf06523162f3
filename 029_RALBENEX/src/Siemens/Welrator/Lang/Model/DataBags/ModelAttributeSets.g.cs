#pragma warning disable CS0034
#pragma warning disable CS0108
#pragma warning disable CS0109
#pragma warning disable CS0114

namespace Siemens.Welrator.Lang.Model.DataBags
{
    using System;
    using System.CodeDom.Compiler;
    using Siemens.Automation.ObjectFrame;
    using MonikaSortKey=Siemens.Automation.ObjectFrame.CoreCompatibilitySortKey;
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IDataBagConsistencyData : IAttributeSet
    {
        Hash256 Hash { get; set; }
        System.DateTime LastModified { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [CLSCompliantAttribute(false)]
    public interface IDataBagDescriptionData : IAttributeSet
    {
        [CLSCompliantAttribute(false)]
        ulong Behavior { get; set; }
        System.Guid PluginId { get; set; }
        string PluginName { get; set; }
        string PluginPackage { get; set; }
        System.Guid SystemId { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IStandardDataBagData : IAttributeSet
    {
        CoreBlob ConsistencyData { get; set; }
        CoreBlob Data { get; set; }
        CoreBlob ExtensionData { get; set; }
        Hash256 Hash { get; set; }
    }

}
