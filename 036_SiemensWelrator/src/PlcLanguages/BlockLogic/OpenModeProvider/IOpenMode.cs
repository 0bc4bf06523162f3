using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider
{
    /// <summary>
    /// Describes a specific mode in which an element can be opened.
    /// </summary>
    public interface IOpenMode : IEquatable<IOpenMode>
    {
        /// <summary>
        /// Returns the state of the open mode.
        /// </summary>
        OpenMode State { get; }

        /// <summary>
        /// Describes the element in greater detail.
        /// </summary>
        OpenModeDescriptor Descriptor { get; }
    }
}
