/*
 * Checks a connection and fetches a container by ID, load type and file name.
 */
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.LoadTypeHelper
{
    internal interface ILoadTypeHelper
    {
        bool IsValidConnection();

        Object GetContainer(uint containerID, string loadType, string fileName);
    }
}
