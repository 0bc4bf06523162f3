using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces
{
    /// <summary>
    /// Adds the old target core type to an attribute transform, for attributes that move to another
    /// object.
    /// </summary>
    internal interface IAttributeRelocateTransformDesc : IAttributeTransformDesc, IHasSourceToTargetResolver
    {
        /// <summary>
        /// Returns a core object type, because a FOM object might not exist anymore.
        /// </summary>
        System.Type OldTargetCoreType { get; }
    }
}
