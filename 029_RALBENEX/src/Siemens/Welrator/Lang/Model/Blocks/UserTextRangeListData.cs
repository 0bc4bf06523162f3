using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The type of the list of the ranges of user texts. The meta model's numbers of this type are not in this tree; these are free in it.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class UserTextRangeListData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2242010);
        public const string FullName = "Siemens.Welrator.Lang.Model.Blocks.UserTextRangeListData";
    }
}
