using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Provides methods to force selecion of UIds in an editor
    /// </summary>
    public interface IForceSelection
    {
        /// <summary>
        /// Selects an element by its uid.
        /// </summary>
        void SelectUId(int uid);

        /// <summary>
        /// Returns true if the position described by the arguments was found.
        /// </summary>
        bool GotoPosition(Siemens.Automation.Basics.NameObjectCollection positionArguments);

    }
}
