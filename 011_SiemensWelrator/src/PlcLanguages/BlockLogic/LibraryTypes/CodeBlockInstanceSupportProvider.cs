/*
 * Provides library support for a code block instance by passing its logic object to the by-copy
 * base provider. Create-type requests go to a code-block-specific handler built from the base
 * class's InstanceObject.
 */
using Siemens.Automation.CommonServices.Library;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Automation.CommonServices.Library.Support.Type;
using Siemens.Automation.CommonServices.Library.Support.Instance;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    public class CodeBlockInstanceSupportProvider : ByCopyInstanceSupportProviderBase
    {
        public CodeBlockInstanceSupportProvider(CodeBlockInstanceLogicObject codeBlockInstanceLogicObject) : base(codeBlockInstanceLogicObject)
        {
        }

        public override ICreateTypeSupport GetCreateTypeSupport()
        {
            // A new handler is built on each call, so no handler state is shared between calls.
            return new CodeBlockCreateTypeSupport(this.InstanceObject);
        }
    }
}
