using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Clipboard data of an OOP class element.
    /// </summary>
    public interface IOOPClipboardData
    {
        /// <summary>
        /// Gets the parent DB.
        /// </summary>
        ICoreObject ParentDB { get; }

        /// <summary>
        /// Gets the name of the class element.
        /// </summary>
        string ClassElementName { get; }
    }
}
