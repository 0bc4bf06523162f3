using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The type of a technological object (a technology data block) as read from an online PLC; its folder is made
    /// with those of the other online blocks. The meta model's number of the type is not in this tree; this one is
    /// free in it.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class OnlineTechnologicalFeatureData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2233512);
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.Blocks.OnlineTechnologicalFeatureData";
    }
}
