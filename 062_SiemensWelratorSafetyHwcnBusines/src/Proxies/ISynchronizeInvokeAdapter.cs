/*
 * Declares no members beyond those it inherits from ISynchronizeInvoke.
 */
namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies
{
    public interface ISynchronizeInvokeAdapter : System.ComponentModel.ISynchronizeInvoke
    {
    }
}
