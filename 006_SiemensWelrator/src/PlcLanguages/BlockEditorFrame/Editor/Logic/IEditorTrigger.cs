using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic
{
    /// <summary>
    /// What opened an editor: the command, the objects it ran on and its arguments
    /// (implemented by CommandEditorTrigger).
    /// </summary>
    public interface IEditorTrigger
    {
        string CommandId { get; }

        IList CommandObjects { get; set; }

        IDictionary<string, string> CommandArguments { get; }
    }
}
