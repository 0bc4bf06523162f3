/*
 * Builds the IInterfacePartData attribute set for a core object by wrapping it in a new
 * IInterfacePartDataImplementation on each call, so repeated calls never return the same wrapper.
 */
namespace RALBENEX.Siemens.Welrator.Lang.Model.Structures
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IInterfacePartDataFactory : global::Siemens.Automation.ObjectFrame.Private.IAttributeSetFactory
    {
        public global::Siemens.Automation.ObjectFrame.IAttributeSet CreateAttributeSet(global::Siemens.Automation.ObjectFrame.ICoreObject obj)
        {
            return new global::RALBENEX.Siemens.Welrator.Lang.Model.Structures.IInterfacePartDataImplementation(obj);
        }
    }
}
