// Stand-in for the host framework: an extension of an OMS+ response (further information a
namespace Siemens.Automation.OMSPlus.Managed
{
    // device returns with an answer).
    public class ResponseExtension
    {
    }
}
