using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.CompileInterface
{
    /// <summary>
    /// Undefined is the first value, so it is the default for an unset field.
    /// </summary>
    public enum CompileInterfaceEditMode
    {
        Undefined, 
        InEditMode,
        OutsideEditMode,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Edit = 3,
        EditInMetadata = 4,
        EditOutOfMetadata = 5,
    }

    public interface ICompileInterfaceControl: ICompileInterfaceControlBase
    {
        ICompileInterfaceEditSession CreateEditSession();
    }

    /// <summary>
    /// Call BeginEdit and EndEdit in pairs, and read EditMode to see the current state.
    /// </summary>
    public interface ICompileInterfaceControlBase
    {
        void RemoveUnusedVariables();
        /// <summary>
        /// When updateDependencies is true, which is the default, dependent data is updated as
        /// well.
        /// </summary>
        void RemoveUnusedVariables(IEnumerable<Section> sectionToSearch, bool updateDependencies = true);

        void BeginEdit();

        void EndEdit();

        CompileInterfaceEditMode EditMode { get; }
    }
}
