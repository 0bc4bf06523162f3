using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for a code block property container.
    /// </summary>
    [PublicUse]
    public interface IIecplPropertyContainer : IPropertyContainer
    {
        /// <summary>
        /// Gets a value indicating whether the block is read only.
        /// </summary>
        bool IsReadOnly { get; }

        /// <summary>
        /// Sets a value indicating whether the block is read only.
        /// </summary>
        /// <param name="readOnly"><see langword="true"/> if block is read only, <see langword="false"/> otherwise.</param>
        void SetReadOnly(bool readOnly);
    }
}
