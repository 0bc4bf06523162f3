using System;

namespace Siemens.Welrator.Safety.Interface.Utilities
{
    /// <summary>
    /// An interface that extends the <see cref="ICloneable"/> interface by a general <see cref="Clone"/> method.
    /// </summary>
    /// <typeparam name="TValue">The type of the cloned object</typeparam>
    public interface ICloneable<out TValue> : ICloneable
    {
        /// <summary>
        /// Returns a cloned instance with own OmsPid.
        /// </summary>
        TValue Clone();
    }
}
