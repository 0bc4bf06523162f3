// Stands in for the host framework's object frame: a list of objects of the model that collects the objects of
// other lists added to it.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreObjectCollectionContainer : ICoreObjectCollection
    {
        /// <summary>Adds the objects of the list.</summary>
        void Add(ICoreObjectCollection collection);
    }
}
