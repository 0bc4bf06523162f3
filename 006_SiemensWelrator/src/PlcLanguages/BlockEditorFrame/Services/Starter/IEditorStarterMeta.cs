/*
 * Describes an editor starter by its name, service id, priority and behavior, and by the block
 * classes and programming languages it handles.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    public enum EditorStarterBehavior
    {
        EditorStarter = 0,
        CommandTarget = 1,
        /// <summary>
        /// Default is an alias of EditorStarter, and both have the value 0, so an unset value of
        /// this enum reads as Default.
        /// </summary>
        Default = EditorStarter
    }

    public interface IEditorStarterMeta
    {
        string Name { get; }

        int Priority { get; }

        string ServiceId { get; }

        EditorStarterBehavior Behavior { get; }

        IList<BlockClass> BlockTypes { get; }

        IList<ProgrammingLanguage> BlockLanguages { get; }
    }
}
