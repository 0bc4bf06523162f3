using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeScope;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Selection
{
    /// <summary>
    /// ObjectsInScope holds the blocks in scope; SelectedObjects holds what the user picked.
    /// </summary>
    internal interface IParallelMakeSelection
    {
        ParallelMakeScope Scope { get; }

        HashSet<IIECPLObject> ObjectsInScope { get; }

        /// <summary>
        /// Gives all units in the selection, which also include units which are just partially selected.
        ///
        /// For example, if a user selects a FB in some programm folder (e.g. default unit), then this property returns
        /// both the selected FB as well as the default unit, since the FB selection implies that also the default unit
        /// is implicitly selected.
        /// </summary>
        HashSet<ICoreObject> UnitsInSelection { get; }
        
        /// <summary>
        /// True when the selection is the whole PLC or the default unit.
        /// </summary>
        bool IsPlcOrDefaultUnit();

        IList<ICoreObject> SelectedObjects { get; }
    }
}
