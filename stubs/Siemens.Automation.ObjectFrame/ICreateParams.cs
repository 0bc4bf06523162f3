// Stands in for the host framework's object frame: extra parameters handed to the creation of an object.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICreateParams
    {
    }
}
