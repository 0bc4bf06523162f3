// Stand-in for the host framework: an extension of an OMS+ response (further information a
// device returns with an answer).
namespace Siemens.Automation.OMSPlus.Managed
{
    public class ResponseExtension
    {
    }
}
