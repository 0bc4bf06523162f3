// Stands in for the host framework's Siemens.Automation.Signing class SignatureCheck, as the PLC languages name it.
namespace Siemens.Automation.Signing
{
    public class SignatureCheck
    {
    }
}
