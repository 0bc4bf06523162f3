// Stands in for the host framework's object frame: the keyed view of a collection of objects (what
// ICoreObjectCollection.Dictionary gives; no member of it is called).
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreObjectDictionary
    {
    }
}
