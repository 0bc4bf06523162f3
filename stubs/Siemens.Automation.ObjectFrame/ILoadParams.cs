// Stands in for the host framework's object frame: how an object is looked up by its id.
namespace Siemens.Automation.ObjectFrame
{
    public interface ILoadParams
    {
        /// <summary>Whether an object that was deleted is still given.</summary>
        bool ReturnDeletedObjects { get; set; }
    }
}
