using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Idents
{
    /// <summary>
    /// The type of the ident of a call of a function (FC) block, as the cross-reference tells the idents apart. The meta model's number
    /// of the type is not in this tree; this one is free in it.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class FCBlockData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2239125);
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.Idents.FCBlockData";
    }
}
