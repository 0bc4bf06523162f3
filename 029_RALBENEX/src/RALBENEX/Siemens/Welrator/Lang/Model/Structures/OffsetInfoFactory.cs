/*
 * Creates a fresh OffsetInfo with its parameterless constructor on each call, so no two calls hand
 * back the same instance.
 */
namespace RALBENEX.Siemens.Welrator.Lang.Model.Structures
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class OffsetInfoFactory : global::Siemens.Automation.ObjectFrame.Private.IStructureFactory
    {
        public object CreateStructure()
        {
            return new global::Siemens.Welrator.Lang.Model.Structures.OffsetInfo();
        }
    }
}
