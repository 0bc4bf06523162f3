using System.ComponentModel;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    /// <summary>
    /// This is the general UI container interface for all container navigation stuff
    /// needed by other controls (e.g. for inter-control navigation)
    /// <see cref="UIControlContainerCompileUnit"/>
    /// </summary>
    public interface ILanguageUIContainer : IControlContainerVertical
    {
        /// <summary>
        /// The container holds a reference to its compile unit
        /// </summary>
        ICompileUnit CompileUnit { get; set; }
    }
}
