using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces
{
    /// <summary>
    /// Describes how one attribute maps from the old meta model to the new one.
    /// </summary>
    internal interface IAttributeTransformDesc
    {
        /// <summary>
        /// Returns the type of the expando
        /// </summary>
        System.Type TargetAttributeSetType { get; }

        /// <summary>
        /// Returns the source attribute name on the old meta model
        /// </summary>
        string SourceAttributeName { get; }

        /// <summary>
        /// Returns the target attribute name on the new meta model
        /// </summary>
        string TargetAttributeName { get; }
    }
}
