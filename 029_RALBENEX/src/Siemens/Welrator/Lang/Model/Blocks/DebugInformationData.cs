using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The type of the debug information of a compile unit (attribute set <see cref="IDebugInformationData"/>). The meta
    /// model's number of this type is not in this tree; this one is free in it.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class DebugInformationData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2242425);
        public const string FullName = "Siemens.Welrator.Lang.Model.Blocks.DebugInformationData";

        /// <summary>Creates a new instance of the type below the given parent.</summary>
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }
    }
}
