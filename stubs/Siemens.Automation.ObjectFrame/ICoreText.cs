// Stands in for the host framework's object frame: a text object of the model (multilingual texts such
// as comments).
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreText : ICoreObject
    {
    }
}
