using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>Represents a change of a <c>TRef</c>.</summary>
    public interface ITRefChange
    {
        /// <summary>Gets an <see cref="ICoreObject"/> of the changed block.</summary>
        ICoreObject CoreObject { get; }
        /// <summary>Gets a description of the changed <c>TRef</c>.</summary>
        TRefDescription TRefDescription { get; }
    }
}
