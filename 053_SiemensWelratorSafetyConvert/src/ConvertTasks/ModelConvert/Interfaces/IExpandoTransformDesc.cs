using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces
{
    /// <summary>
    /// Groups the attribute transforms of one expando type together with the type that hosts it. It
    /// is covariant in the descriptor type.
    /// </summary>
    internal interface IExpandoTransformDesc<out T> where T : IAttributeTransformDesc
    {
        /// <summary>
        /// Returns the old type of the expando's host object.
        /// </summary>
        System.Type OldExpandoHostType { get; }

        /// <summary>
        /// Returns the type of the expando
        /// </summary>
        System.Type OldExpandoType { get; }

        /// <summary>
        /// Returns All attribute transform descriptions which occur within this expando
        /// </summary>
        IEnumerable<T> AttributeTransformDescs { get; }
    }
}
