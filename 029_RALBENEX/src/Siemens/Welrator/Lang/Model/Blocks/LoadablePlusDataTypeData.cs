using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The type of the loadable of a PLC data type of the S7-1200/1500. The meta model's numbers of this type are not in this tree; these are free in it.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class LoadablePlusDataTypeData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2242006);
        public const string FullName = "Siemens.Welrator.Lang.Model.Blocks.LoadablePlusDataTypeData";
    }
}
