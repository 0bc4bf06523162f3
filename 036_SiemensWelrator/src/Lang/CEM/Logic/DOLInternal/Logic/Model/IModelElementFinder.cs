using System.Linq;
using Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model.ModelElements;


namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model
{
    /// <summary>
    /// Provides helper methods to get model elements from a model.
    /// </summary>
    public interface IModelElementFinder
    {
        /// <summary>
        /// Tries to find the model id for a given netId/elementId pair.
        /// </summary>
        /// <param name="netId">The net number/id.</param>
        /// <param name="elementId">The element number/id.</param>
        /// <returns>The found model id if the matching model element could be found, otherwise null.</returns>
        ICemModelId TryGetModelIdForLocation(int netId, int elementId);

        /// <summary>
        /// Resolves a model id back to its element. Ids stay stable only within a transaction's
        /// (sub-)model, so resolve an id in the model it came from.
        /// </summary>
        IModelElement TryGetElement(ICemModelId modelId);
    }

}
