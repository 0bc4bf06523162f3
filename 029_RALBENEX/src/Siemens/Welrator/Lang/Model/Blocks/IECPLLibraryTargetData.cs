using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The type of the PLC languages' target in a library (the device a library's blocks belong to), as the library
    /// service names it: the targets derived from a project's are reached by its derives-to relation, which keeps the
    /// number the generated types give it. The meta model's number of the type is not in this tree; this one is free in it.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class IECPLLibraryTargetData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2232460);
        public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);
        /// <summary>From a library type version to the objects typed by it (the object frame's, see CoreObject).</summary>
        public static readonly RelationId IsTypeOf = Siemens.Automation.ObjectFrame.CoreObject.IsTypeOf;
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.Blocks.IECPLLibraryTargetData";
    }
}
