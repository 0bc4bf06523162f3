// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface: the items of a job (Items of IOamJob).
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOamJobItems
    {
        /// <summary>Adds the item; the online interface's error code (0 where it is added).</summary>
        int Add(object item);
    }
}
