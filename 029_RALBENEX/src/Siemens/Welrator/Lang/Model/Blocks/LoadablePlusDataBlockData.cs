using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The type of the loadable binaries of a data block (as <see cref="LoadablePlusCodeBlockData"/> is that of a
    /// code block). The meta model's number of the type is not in this tree; this one is free in it.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class LoadablePlusDataBlockData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2239103);
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.Blocks.LoadablePlusDataBlockData";
    }
}
