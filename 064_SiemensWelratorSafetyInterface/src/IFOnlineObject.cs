using System;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    ///     Represents a general F-Object on the PLC (e.g. F-Block)
    /// </summary>
    public interface IFOnlineObject : IDisposable
    {
        /// <summary>
        ///     Gets the name of the object.
        /// </summary>
        string Name { get; }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is in use by the FProgram.
        /// </summary>
        /// <value>
        ///     <c>true</c> if [used in F program]; otherwise, <c>false</c>.
        /// </value>
        bool UsedInFProgram { get; set; }

        /// <summary>
        ///     The rid of the online object.
        /// </summary>
        uint Rid { get; }
    }
}
