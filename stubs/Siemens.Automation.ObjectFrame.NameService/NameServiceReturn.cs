// Stands in for the host framework's Siemens.Automation.ObjectFrame.NameService.NameServiceReturn.
namespace Siemens.Automation.ObjectFrame.NameService
{
    public enum NameServiceReturn
    {
        Unchanged, ReplacedByUniqueVersion,
        Succeeded,
        /// <summary>A free value was found (and kept reserved until it is released).</summary>
        NameFound
    }
}
