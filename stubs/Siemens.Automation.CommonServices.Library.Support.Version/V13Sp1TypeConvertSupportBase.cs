// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support.Version class V13Sp1TypeConvertSupportBase, as the PLC languages name it:
// converts a library type of V13 SP1; the type creator used for it is the derived support's.
namespace Siemens.Automation.CommonServices.Library.Support.Version
{
    public abstract class V13Sp1TypeConvertSupportBase
    {
        public abstract ITypeCreator GetTypeCreatorForConvert();
    }
}
