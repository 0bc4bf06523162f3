using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces
{
    /// <summary>
    /// An expando attribute transform that also converts the value, using ConvertFunction, into
    /// TargetAttributeType.
    /// </summary>
    internal interface IConvertExpandoAttributeTransformDesc : IExpandoAttributeTransformDesc, IAttributeTransformDesc, IHasSourceToTargetResolver
    {
        /// <summary>
        /// Returns the type of the value
        /// </summary>
        System.Type TargetAttributeType { get; }

        /// <summary>
        /// Returns a convert function to transform the old to the new value
        /// </summary>
        Func<object, object> ConvertFunction { get; }

        /// <summary>
        /// Tells whether the source is a real attribute or has to be created in the old way
        /// </summary>
        bool SourceIsPatternBased { get; }
    }
}
