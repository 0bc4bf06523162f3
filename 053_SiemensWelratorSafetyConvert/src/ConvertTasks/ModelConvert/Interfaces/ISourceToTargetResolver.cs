using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces
{
    /// <summary>
    /// Callers should check HasNewModelResolver before calling TryResolveTargetObjectOnNewModel.
    /// </summary>
    internal interface ISourceToTargetResolver
    {
        /// <summary>
        /// Trys to resolve a target plain object on the source (getting the filtered target object)
        /// </summary>
        bool TryResolveTargetObjectOnOldModel(ICoreObject sourceObject, out ICoreObject targetObject);

        /// <summary>
        /// Returns if there is a function to resolve an item on the new model.
        /// </summary>
        bool HasNewModelResolver { get; }

        /// <summary>
        /// Trys to resolve a target plain object on the source (getting the filtered target object).
        /// </summary>
        bool TryResolveTargetObjectOnNewModel(ICoreObject sourceObject, out ICoreObject targetObject);
    }
}
