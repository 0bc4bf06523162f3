/*
 * Builds the IMakeData attribute set for a core object by wrapping it in a new
 * IMakeDataImplementation, so every call yields a distinct wrapper around that object.
 */
namespace RALBENEX.Siemens.Welrator.Lang.Model.Structures
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IMakeDataFactory : global::Siemens.Automation.ObjectFrame.Private.IAttributeSetFactory
    {
        public global::Siemens.Automation.ObjectFrame.IAttributeSet CreateAttributeSet(global::Siemens.Automation.ObjectFrame.ICoreObject obj)
        {
            return new global::RALBENEX.Siemens.Welrator.Lang.Model.Structures.IMakeDataImplementation(obj);
        }
    }
}
