using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The type of the loadable binary of a class block, handled as a plus code block's. The meta model's numbers of this are not in this tree; these are free in it.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class LoadableClassData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2242420);
        public const string FullName = "Siemens.Welrator.Lang.Model.Blocks.LoadableClassData";
    }
}
