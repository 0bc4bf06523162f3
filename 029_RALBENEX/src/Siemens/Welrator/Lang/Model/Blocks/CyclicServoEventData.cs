using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The type of the cyclic servo event of an OB (the isochronous mode's event). The meta model's numbers of this are not in this tree; these are free in it.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class CyclicServoEventData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2242421);
        public const string FullName = "Siemens.Welrator.Lang.Model.Blocks.CyclicServoEventData";
    }
}
