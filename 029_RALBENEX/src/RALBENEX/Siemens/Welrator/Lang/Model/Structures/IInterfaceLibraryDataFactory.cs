/*
 * Builds the IInterfaceLibraryData attribute set for a core object by wrapping it in a new
 * IInterfaceLibraryDataImplementation on each call, so two calls on one object return two separate
 * wrappers.
 */
namespace RALBENEX.Siemens.Welrator.Lang.Model.Structures
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IInterfaceLibraryDataFactory : global::Siemens.Automation.ObjectFrame.Private.IAttributeSetFactory
    {
        public global::Siemens.Automation.ObjectFrame.IAttributeSet CreateAttributeSet(global::Siemens.Automation.ObjectFrame.ICoreObject obj)
        {
            return new global::RALBENEX.Siemens.Welrator.Lang.Model.Structures.IInterfaceLibraryDataImplementation(obj);
        }
    }
}
