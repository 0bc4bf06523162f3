// Stand-in for the host framework's object frame: the parameters of deleting an object (none are read here).
namespace Siemens.Automation.ObjectFrame
{
    public interface IDeleteParams
    {
    }
}
