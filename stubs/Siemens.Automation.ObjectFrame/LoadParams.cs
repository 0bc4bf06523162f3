// Stands in for the host framework's object frame: the parameters of looking up an object by its id.
namespace Siemens.Automation.ObjectFrame
{
    public class LoadParams : ILoadParams
    {
        public bool ReturnDeletedObjects { get; set; }
    }
}
